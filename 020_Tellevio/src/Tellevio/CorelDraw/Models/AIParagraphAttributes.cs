using System;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace Tellevio.CorelDraw.Models
{
    /// <summary>
    /// パラグラフ （段落属性）
    /// </summary>
    [Serializable]
    [XmlType("p")]
    public class AIParagraphAttributes
    {
        /// <summary>
        /// パラグラフNo
        /// </summary>
        [XmlAttribute]
        public int Number { get; set; }
        /// <summary>
        /// 自動行送り量
        /// </summary>
        [XmlAttribute]
        public double AutoLeadingAmount { get; set; }
        /// <summary>
        /// 大文字で始まる単語のハイフネーションを許可する
        /// </summary>
        [XmlAttribute]
        public bool HyphenateCapitalizedWords { get; set; }
        /// <summary>
        /// 自動ハイフネーション
        /// </summary>
        [XmlAttribute]
        public bool Hyphenation { get; set; }
        /// <summary>
        /// ハイフンでつなぐ優先度
        /// </summary>
        [XmlAttribute]
        public double HyphenationPreference { get; set; }
        /// <summary>
        /// ハイフネーションゾーン pt
        /// </summary>
        [XmlAttribute]
        public double HyphenationZone { get; set; }
        /// <summary>
        /// 禁則処理
        /// </summary>
        [XmlAttribute]
        public string Kinsoku { get; set; }
        /// <summary>
        /// 繰り返し文字処理
        /// </summary>
        [XmlAttribute]
        public bool KurikaeshiMojiShori { get; set; }
        /// <summary>
        /// 開始インデント
        /// </summary>
        [XmlAttribute]
        public double LeftIndent { get; set; }
        /// <summary>
        /// 最大ハイフン連続数
        /// </summary>
        [XmlAttribute]
        public long MaximumConsecutiveHyphens { get; set; }
        /// <summary>
        /// 単語最大グリフスケーリング
        /// </summary>
        [XmlAttribute]
        public double MaximumGlyphScaling { get; set; }
        /// <summary>
        /// 単語最大文字間調整値
        /// </summary>
        [XmlAttribute]
        public double MaximumLetterSpacing { get; set; }
        /// <summary>
        /// 単語最大ワードスペース値
        /// </summary>
        [XmlAttribute]
        public double MaximumWordSpacing { get; set; }
        /// <summary>
        /// ハイフネーション設定-ハイフネート後単語最小文字数
        /// </summary>
        [XmlAttribute]
        public long MinimumAfterHyphen { get; set; }
        /// <summary>
        /// ハイフネーション設定-ハイフネート前単語最小文字数
        /// </summary>
        [XmlAttribute]
        public long MinimumBeforeHyphen { get; set; }
        /// <summary>
        /// 単語最小グリフスケーリング
        /// </summary>
        [XmlAttribute]
        public double MinimumGlyphScaling { get; set; }
        /// <summary>
        /// ハイフネーション設定-ハイフネート単語最小文字数
        /// </summary>
        [XmlAttribute]
        public long MinimumHyphenatedWordSize { get; set; }
        /// <summary>
        /// 単語最小レター間隔
        /// </summary>
        [XmlAttribute]
        public double MinimumLetterSpacing { get; set; }
        /// <summary>
        /// 単語最小ワード間隔
        /// </summary>
        [XmlAttribute]
        public double MinimumWordSpacing { get; set; }
        /// <summary>
        /// 文字組設定
        /// </summary>
        [XmlAttribute]
        public string Mojikumi { get; set; }
        /// <summary>
        /// 終了インデント
        /// </summary>
        [XmlAttribute]
        public double RightIndent { get; set; }
        /// <summary>
        /// 欧文ぶら下げ
        /// </summary>
        [XmlAttribute]
        public bool RomanHanging { get; set; }
        /// <summary>
        /// 段後
        /// </summary>
        [XmlAttribute]
        public double SpaceAfter { get; set; }
        /// <summary>
        /// 段前
        /// </summary>
        [XmlAttribute]
        public double SpaceBefore { get; set; }
        /// <summary>
        /// テキスト
        /// </summary>
        [XmlElement("CharacterAttributes")]
        public List<CharAttributes> ParagraphText { get; set; }
    }
}
