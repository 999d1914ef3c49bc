/*
 * Declares twelve languages; 日本語, at zero, is default(Language).
 */
namespace ZaldaLia
{
    public enum Language
    {
        日本語,
        英語,
        簡体中国語,
        繫体中国語,
        韓国語,
        ロシア語,
        ドイツ語,
        フランス語,
        ポルトガル語,
        スペイン語,
        イタリア語,
        トルコ語,
    }
}
