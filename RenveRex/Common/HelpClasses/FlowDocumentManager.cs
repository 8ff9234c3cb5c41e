/*
 * Shows reserved words in a FlowDocument as uppercase, bold and blue text. FormatWords strips all
 * formatting, walks the document and passes each Run to CheckWordsInRun. That method splits the
 * run's text into words and records a Tag, with start and end TextPointers, for each word the
 * syntax provider reports as reserved. Format then rewrites and styles each tagged range and
 * empties m_tags, the state shared by the two passes. Because every tag is collected before any
 * edit, the text changes stay out of the walk.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Documents;
using System.Windows.Media;
using RenveRex.Model.Interface.Providers;

namespace RenveRex.Common.HelpClasses
{
    public class FlowDocumentManager
    {
        private List<Tag> m_tags = new List<Tag>();
        private FlowDocument flowDocument;
        private ISyntaxProvider wordProvider;

        public FlowDocumentManager(FlowDocument flowDocument, ISyntaxProvider wordProvider)
        {
            this.flowDocument = flowDocument;
            this.wordProvider = wordProvider;
        }

        public void FormatWords()
        {
            if (flowDocument == null) return;

            TextRange textRange = new TextRange(flowDocument.ContentStart, flowDocument.ContentEnd);
            // Clearing first removes old highlighting from words that are no longer reserved.
            textRange.ClearAllProperties();

            for (TextPointer position = this.flowDocument.ContentStart;
                position.CompareTo(flowDocument.ContentEnd) < 0;
                position = position.GetNextContextPosition(LogicalDirection.Forward))
            {
                // Check if this position is the start of a Run:
                TextPointerContext nextContextType = position.GetPointerContext(LogicalDirection.Backward);
                // A backward context of ElementStart means the position sits just inside an
                // opening tag, so each Run is checked once, from its first character.
                if (nextContextType == TextPointerContext.ElementStart && position.Parent is Run)
                {
                    CheckWordsInRun((Run)position.Parent);
                }
            }

            Format();
        }

        /// <summary>
        /// Checkira i ridjava keywordove u jednom Run-u.
        /// </summary>
        /// <param name="run"></param>
        private void CheckWordsInRun(Run run)
        {
            string runText = run.Text;
            int firstPosition = 0, currentPosition = 0;
            // Check three cases:
            // 1. whitespace encountered, previous character was not whitespace: end of word
            // 2. whitespace encountered, previous character was whitespace: continue
            // 3. non-whitespace encountered, previous character was whitespace: start of word
            for (int i = 0; i < runText.Length; i++)
            {
                // Whitespace and the provider's special characters both count as delimiters; a run
                // of consecutive delimiters only moves firstPosition forward.
                if (char.IsWhiteSpace(runText[i]) || wordProvider.GetSpecialCharacters().Contains(runText[i]))
                {
                    if (i > 0 && !(char.IsWhiteSpace(runText[i - 1]) || wordProvider.GetSpecialCharacters().Contains(runText[i - 1])))
                    {
                        // case 1; reached end of a word
                        currentPosition = i - 1;

                        // For "select x", the space at index 6 ends the word at index 5, giving
                        // Substring(0, 6) = "select"; firstPosition then becomes 7.
                        string possibleWord = runText.Substring(firstPosition, currentPosition - firstPosition + 1);

                        if (wordProvider.IsReservedWord(possibleWord))
                        {
                            Tag tag = new Tag();

                            tag.StartPosition =
                                run.ContentStart.GetPositionAtOffset(firstPosition, LogicalDirection.Forward);
                            tag.EndPosition =
                                run.ContentStart.GetPositionAtOffset(currentPosition + 1, LogicalDirection.Backward);
                            tag.Word = possibleWord;

                            m_tags.Add(tag);
                        }
                    }
                    firstPosition = i + 1;
                }
            }
            // The text after the last delimiter has no closing delimiter, so it is checked here;
            // for "select x" that is Substring(7, 1) = "x".
            string potentialWord = runText.Substring(firstPosition, runText.Length - firstPosition);

            if (wordProvider.IsReservedWord(potentialWord))
            {
                Tag tag = new Tag();

                tag.StartPosition =
                    run.ContentStart.GetPositionAtOffset(firstPosition, LogicalDirection.Forward);
                tag.EndPosition =
                    run.ContentStart.GetPositionAtOffset(runText.Length, LogicalDirection.Backward);
                tag.Word = potentialWord;

                m_tags.Add(tag);
            }
        }

        private void Format()
        {
            for (int i = 0; i < m_tags.Count; i++)
            {
                TextRange textRange = new TextRange(m_tags[i].StartPosition, m_tags[i].EndPosition);
                textRange.Text = textRange.Text.ToUpper();
                textRange.ApplyPropertyValue(FlowDocument.ForegroundProperty, new SolidColorBrush(System.Windows.Media.Colors.Blue));
                textRange.ApplyPropertyValue(FlowDocument.FontWeightProperty, System.Windows.FontWeights.Bold);
            }

            m_tags.Clear();
        }
    }
}
