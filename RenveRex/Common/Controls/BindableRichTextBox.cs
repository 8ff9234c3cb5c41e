/*
 * Replaces the RichTextBox's own Document with a generated one whenever the Document2 property
 * changes. The change callback turns the new value into a string and passes it to CreateDocument.
 * That builds a red, centred title paragraph from the text, followed by a paragraph holding a
 * hyperlink. Clicking the link starts a process for its absolute URI.
 */
using System.IO;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Controls;
using System.Diagnostics;
using System.Windows.Controls.Primitives;
using System.Collections.Generic;

namespace RenveRex.Common.Controls
{
    public class BindableRichTextBox : RichTextBox
    {
        public static readonly DependencyProperty DocumentProperty =
            DependencyProperty.Register("Document2", typeof(FlowDocument), typeof(BindableRichTextBox)
                , new FrameworkPropertyMetadata(null, OnDocumentChanged));

        public FlowDocument Document2
        {
            get { return (FlowDocument)GetValue(DocumentProperty); }
            set { SetValue(DocumentProperty, value); }
        }

        public static void OnDocumentChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            // The sender is cast to the base RichTextBox, so only the base Document is replaced
            // and Document2 keeps the bound value.
            RichTextBox richTextBox = (RichTextBox)obj;
            MemoryStream ms = new MemoryStream();
            // Only the bound value's ToString() is used, as the title; a null new value gives an empty title.
            richTextBox.Document = CreateDocument(args.NewValue == null ? "" : args.NewValue.ToString(), "",new List<string>());
        }

        static FlowDocument CreateDocument(string title, string mainMessage, List<string> messages)
        {
            FlowDocument document = new FlowDocument();

            // A title made out of a single run.
            Paragraph titleParagraph = new Paragraph(new Run(title));
            titleParagraph.Foreground = Brushes.Red;
            titleParagraph.TextAlignment = TextAlignment.Center;
            titleParagraph.FontFamily = new FontFamily("calibri");


            Paragraph linkParagraph = new Paragraph();
            Hyperlink link = new Hyperlink(new Run("googlaj tukaj"));
            link.ToolTip = "Click to navigate";
            link.Cursor = System.Windows.Input.Cursors.Hand;
            link.RequestNavigate += new System.Windows.Navigation.RequestNavigateEventHandler(hl_RequestNavigate);

            link.NavigateUri = new System.Uri("http://www.google.com/");

            linkParagraph.Inlines.Add(link);

            // Blocks are added in this order, so the title always comes before the link paragraph.
            document.Blocks.Add(titleParagraph);

            document.Blocks.Add(linkParagraph);

            return document;
        }

        private static void hl_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            // Starts a process with the link's absolute URI as the file name.
            System.Diagnostics.Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            // Marking the event handled stops it from routing further once the process has been
            // started.
            e.Handled = true;
        }
    }
}
