using System;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace Tellevio.CorelDraw.Models
{
    /// <summary>
    /// ドキュメントタグに埋め込まれる属性
    /// </summary>
    [Serializable]
    public class PSDocumentAttribute
    {
        #region ダウンロードしたTelleVioアプリケーションへアクセスするためのプロパティ
        /// <summary>
        /// squirrel.net 経由でダウンロードしたアプリケーション名
        /// </summary>
        public string TellevioApplication { get; set; }
        /// <summary>
        /// 出力ターゲットのアプリケーション名
        /// </summary>
        public string RemoteApplicationName { get; set; }
        /// <summary>
        /// 出力ターゲットのアプリケーションバージョン
        /// </summary>
        public string RemoteApplicationVersion { get; set; }
        #endregion

        #region 印刷データの各プロパティ
        /// <summary>
        /// 出力ドキュメント名 CorelDrawドキュメント名 拡張子なし
        /// </summary>
        public string AIDocumentName { get; set; }
        /// <summary>
        /// テキストフレーム
        /// </summary>
        [XmlElement("Textframes")]
        public List<TextFrameAttributes> AITextFrames { get; set; }
        /// <summary>
        /// true：プリセットオプション「レイヤーの出力」がオンであり、指定の名前が付いたレイヤーのみを出力
        /// </summary>
        public bool ExportSettingExportOnlyFromLayer { get; set; }
        /// <summary>
        /// true：プリセットオプション「レイヤーセットの出力」がオンであり、指定の名前が付いたレイヤーセットのみを出力。
        /// </summary>
        public bool ExportSettingExportOnlyFromLayerSet { get; set; }
        /// <summary>
        /// レイヤー名
        /// </summary>
        public string ExportSettingLayerName { get; set; }
        /// <summary>
        /// レイヤーセット名
        /// </summary>
        public string ExportSettingLayerSetName { get; set; }
        /// <summary>
        /// true：プリセットのテキストオプション「編集可能なテキスト」がオンの場合有効
        /// </summary>
        public bool ExportSettingEditableText { get; set; }
        /// <summary>
        /// true：プリセットのテキストオプション「編集可能なテキスト」がオンで且つ「テキストのみ」がオンの場合有効
        /// </summary>
        public bool ExportSettingTypeTextOnly { get; set; }

        #endregion
    }
}
