using System;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace Tellevio.CorelDraw.Models
{
    /// <summary>
    /// テキストフレーム
    /// </summary>
    [Serializable]
    public class TextFrameAttributes
    {
        /// <summary>
        /// テキストフレームのID
        /// </summary>
        [XmlAttribute]
        public long TFId { get; set; }
        /// <summary>
        /// レイヤーの表示非表示 true：visible, false:hidden
        /// </summary>
        [XmlAttribute]
        public bool LayerVisible { get; set; }
        /// <summary>
        /// テキストフレームタイプ
        /// </summary>
        [XmlAttribute]
        public PSLayerKind TextframeTypeInfo { get; set; }
        /// <summary>
        /// レイヤー名
        /// </summary>
        [XmlAttribute]
        public string LayerName { get; set; }
        /// <summary>
        /// レイヤーセット名
        /// </summary>
        [XmlAttribute]
        public string LayerSetName { get; set; }
        /// <summary>
        /// 未設定文字サイズ
        /// </summary>
        [XmlAttribute]
        public double ArtlayerFontSize { get; set; }
        /// <summary>
        /// テキスト
        /// </summary>
        [XmlElement("Text")]
        public string ArtlayerContent { get; set; }
        /// <summary>
        /// 標準のフォント
        /// </summary>
        [XmlAttribute]
        public string ArtlayerFont { get; set; }
        /// <summary>
        /// 段落
        /// </summary>
        [XmlElement("Paragraphs")]
        public List<AIParagraphAttributes> TextframeParagraphs { get; set; }
    }
}
