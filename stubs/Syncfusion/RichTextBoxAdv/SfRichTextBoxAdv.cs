// Stand-in for Syncfusion's SfRichTextBoxAdv (a paid package that is not used here): a read-only
// rich text box whose Load shows the paragraphs of a DOCX file as plain text.
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using DocumentFormat.OpenXml.Packaging;
using WordParagraph = DocumentFormat.OpenXml.Wordprocessing.Paragraph;

[assembly: XmlnsDefinition("http://schemas.syncfusion.com/wpf", "Syncfusion.Windows.Controls.RichTextBoxAdv")]

namespace Syncfusion.Windows.Controls.RichTextBoxAdv
{
    public class SfRichTextBoxAdv : RichTextBox
    {
        public SfRichTextBoxAdv()
        {
            IsReadOnly = true;
        }

        public string DocumentTitle { get; set; }

        public void Load(string path)
        {
            var document = new FlowDocument();
            using (var word = WordprocessingDocument.Open(path, false))
            {
                foreach (var paragraph in word.MainDocumentPart.Document.Body.Descendants<WordParagraph>())
                    document.Blocks.Add(new Paragraph(new Run(paragraph.InnerText)));
            }
            Document = document;
        }
    }
}
