/*
 * Declares enums for enemy attacks, body parts, enemy names and weapons; each member's integer
 * value is its zero-based declaration position.
 */
namespace ZaldaLia
{
  //敵攻撃名
  public enum EnemyAttackName
  {
    殴る, 振る, 刺す, 投げる, 飛び掛かる, 胞子散布, 触手ぶん回し歩行, 触手伸ばし, 射撃, チェーンソーを振り回す, 連続斬り, 牙突, 回転斬り, ジャンプ斬り, 連続刺突, 衝撃波, 連打, アッパー, 掌底, 蹴り, 回し蹴り, ジャンプ蹴り
  }

  //敵身体部位
  public enum EnemyBodyParts
  {
    頭部, 胴体, 左腕, 右腕, 左脚, 右脚,
  }

  //敵名
  public enum EnemyName
  {
    /// <summary>
    /// Values run from 0 here to 25 at 守護者, so inserting a member shifts every later value.
    /// </summary>
    男性市民A,
    男性市民B,
    女性市民A,
    女性市民B,
    メンズスーツ,
    レディーススーツ,
    男性警官,
    女性警官,
    男性囚人,
    女性囚人,
    裁判所男性職員,
    裁判所女性職員,
    花犬,
    毒花,
    ウイルス花,
    寄生花_毒タイプ,
    寄生花_ウイルスタイプ,
    花人間_毒タイプ,
    花人間_ウイルスタイプ,
    ガンマン,
    死刑囚,
    チェーンソーおじさん,
    執行者,
    審判者,
    審判者分身,
    守護者,
  }

  //敵武器名
  public enum EnemyWeaponName
  {
    弱拳,小型ナイフ,金属バット,鉄パイプ,拳,
    大型ナイフ,特殊警棒,牙,寄生花触手,強拳,
    斧,釘バット,刀,囚人の歯,金槌,鉈,スタンロッド,花人触手,胞子,
    銃,チェーンソー,大剣,ハルパー,審判の手,神拳,神脚,偽ハルパー,
    /// <summary>
    /// Any use of these obsolete members raises a build warning.
    /// </summary>
    [System.Obsolete] ハサミ,
    [System.Obsolete] アイスピック,
    [System.Obsolete] 木製バット
  }
}
