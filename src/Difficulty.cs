/*
 * Declares four difficulty levels; declaration order fixes values 0 to 3.
 */
namespace ZaldaLia
{
  //難易度
  public enum Difficulty
  {
    イージー, ノーマル, ハード, 最高難易度
  }
}
