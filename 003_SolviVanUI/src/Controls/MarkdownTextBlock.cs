/*
 * Renders a small Markdown subset as formatted WinUI text by wrapping a RichTextBlock as the
 * control's only content. Each change to Text clears the inner block and rebuilds it:
 * ProcessMarkdown walks the text line by line to build code, heading and body paragraphs, and
 * hands each line's remaining text to ParseInlineMarkdown, which turns emphasis and code spans
 * into styled runs. The selection and wrapping properties are forwarded to the inner block by
 * their change callbacks, and the constructor sets matching starting values on the inner block.
 */
using System;
using System.Text.RegularExpressions;
using Microsoft.UI.Text;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Documents;
using Microsoft.UI.Xaml.Media;

namespace SolviVan.UI.Controls;

public sealed class MarkdownTextBlock : UserControl
{
    public static readonly DependencyProperty TextProperty = DependencyProperty.Register(
        nameof(Text), typeof(string), typeof(MarkdownTextBlock),
        new PropertyMetadata(string.Empty, OnTextChanged));

    public static readonly DependencyProperty IsTextSelectionEnabledProperty = DependencyProperty.Register(
        nameof(IsTextSelectionEnabled), typeof(bool), typeof(MarkdownTextBlock),
        new PropertyMetadata(true, OnIsTextSelectionEnabledChanged));

    public static readonly DependencyProperty TextWrappingProperty = DependencyProperty.Register(
        nameof(TextWrapping), typeof(TextWrapping), typeof(MarkdownTextBlock),
        new PropertyMetadata(TextWrapping.Wrap, OnWrappingChanged));

    /// <summary>
    /// The only visual child, created once in the constructor; ProcessMarkdown replaces all of its
    /// Blocks on each Text change, so anything added to it from outside is lost then.
    /// </summary>
    private readonly RichTextBlock m_richTextBlock;

    /// <summary>
    /// Alternatives are tried left to right, so *** wins over ** and ** over *; the last group
    /// matches a run of ordinary characters or one stray * or backtick, so every character of the
    /// input lands in some match. Italic needs non-space just inside both asterisks, so "2 * 3"
    /// yields the runs "2 ", "*" and " 3", while "a **b** c" yields "a ", bold "b" and " c".
    /// </summary>
    private static readonly Regex InlineMarkdownRegex =
        new(@"(\*\*\*[^*]+\*\*\*)|(\*\*[^*]+\*\*)|(\*(?!\s)[^*]+(?<!\s)\*)|(`[^`]+`)|([^*`]+|[*`])",
            RegexOptions.Compiled);

    public string Text
    {
        get => (string)GetValue(TextProperty);
        set => SetValue(TextProperty, value);
    }

    public bool IsTextSelectionEnabled
    {
        get => (bool)GetValue(IsTextSelectionEnabledProperty);
        set => SetValue(IsTextSelectionEnabledProperty, value);
    }

    public TextWrapping TextWrapping
    {
        get => (TextWrapping)GetValue(TextWrappingProperty);
        set => SetValue(TextWrappingProperty, value);
    }

    public MarkdownTextBlock()
    {
        // These values match the property defaults, because change callbacks do not run for
        // default values and would otherwise leave the inner block unset.
        m_richTextBlock = new RichTextBlock
        {
            IsTextSelectionEnabled = true,
            TextWrapping = TextWrapping.Wrap,
            FontFamily = new FontFamily("Segoe UI")
        };
        Content = m_richTextBlock;
    }

    private static void OnIsTextSelectionEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is MarkdownTextBlock md && e.NewValue is bool selectionValue)
        {
            md.m_richTextBlock.IsTextSelectionEnabled = selectionValue;
        }
    }

    private static void OnWrappingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is MarkdownTextBlock md && e.NewValue is TextWrapping wrappingValue)
        {
            md.m_richTextBlock.TextWrapping = wrappingValue;
        }
    }

    private static void OnTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is MarkdownTextBlock md)
        {
            md.ProcessMarkdown(e.NewValue as string);
        }
    }

    private void ProcessMarkdown(string? markdown)
    {
        // Clearing comes before the empty check, so null or empty Text leaves the control blank.
        m_richTextBlock.Blocks.Clear();
        if (string.IsNullOrEmpty(markdown)) return;

        string[] lines = markdown.Replace("\r\n", "\n").Split('\n');
        // Falls back to 13 when FontSize is not positive; code paragraphs then use Math.Max(11,
        // 12) = 12.
        double baseSize = FontSize > 0 ? FontSize : 13;

        Paragraph? activeParagraph = null;
        bool inCodeBlock = false;

        foreach (string line in lines)
        {
            // A fence line toggles code mode and is never shown itself; closing a fence clears
            // activeParagraph so following text starts a new paragraph. Without a closing fence,
            // every remaining line stays in the code paragraph.
            if (line.TrimStart().StartsWith("```"))
            {
                inCodeBlock = !inCodeBlock;
                if (inCodeBlock)
                {
                    activeParagraph = new Paragraph
                    {
                        FontFamily = new FontFamily("Consolas"),
                        FontSize = Math.Max(11, baseSize - 1),
                        Margin = new Thickness(0, 4, 0, 4)
                    };
                    m_richTextBlock.Blocks.Add(activeParagraph);
                }
                else activeParagraph = null;
                continue;
            }

            // Code lines are added verbatim without inline parsing, separated by line breaks.
            if (inCodeBlock)
            {
                if (activeParagraph is not null)
                {
                    if (activeParagraph.Inlines.Count > 0) activeParagraph.Inlines.Add(new LineBreak());
                    activeParagraph.Inlines.Add(new Run { Text = line });
                }
                continue;
            }

            // A blank line ends the current paragraph, so the next text line opens a new one.
            if (string.IsNullOrWhiteSpace(line)) { activeParagraph = null; continue; }

            // Headings are recognized only at column zero and reset activeParagraph. With a base
            // of 13 the sizes are 14.04, 15.34 and 16.9 for levels 3, 2 and 1.
            if (line.StartsWith("### "))
            {
                var p = new Paragraph { FontSize = baseSize * 1.08, FontWeight = FontWeights.SemiBold, Margin = new Thickness(0, 4, 0, 2) };
                ParseInlineMarkdown(p.Inlines, line[4..]);
                m_richTextBlock.Blocks.Add(p); activeParagraph = null;
                continue;
            }
            if (line.StartsWith("## "))
            {
                var p = new Paragraph { FontSize = baseSize * 1.18, FontWeight = FontWeights.Bold, Margin = new Thickness(0, 6, 0, 2) };
                ParseInlineMarkdown(p.Inlines, line[3..]);
                m_richTextBlock.Blocks.Add(p); activeParagraph = null;
                continue;
            }
            if (line.StartsWith("# "))
            {
                var p = new Paragraph { FontSize = baseSize * 1.30, FontWeight = FontWeights.Bold, Margin = new Thickness(0, 8, 0, 4) };
                ParseInlineMarkdown(p.Inlines, line[2..]);
                m_richTextBlock.Blocks.Add(p); activeParagraph = null;
                continue;
            }

            // Consecutive non-blank lines share one paragraph, joined by line breaks.
            if (activeParagraph is null)
            {
                activeParagraph = new Paragraph { Margin = new Thickness(0, 0, 0, 4) };
                m_richTextBlock.Blocks.Add(activeParagraph);
            }
            else if (activeParagraph.Inlines.Count > 0) activeParagraph.Inlines.Add(new LineBreak());

            string trimmed = line.TrimStart();
            if (trimmed.StartsWith("- ") || trimmed.StartsWith("* ") || trimmed.StartsWith("+ "))
            {
                activeParagraph.Inlines.Add(new Run { Text = "• ", FontWeight = FontWeights.SemiBold });
                ParseInlineMarkdown(activeParagraph.Inlines, trimmed[2..]);
            }
            else if (char.IsDigit(trimmed[0]) && trimmed.Length > 2)
            {
                int dotIndex = trimmed.IndexOf(". ");
                if (dotIndex > 0 && dotIndex <= 4 && int.TryParse(trimmed[..dotIndex], out _))
                {
                    string bullet = trimmed[..(dotIndex + 2)];
                    activeParagraph.Inlines.Add(new Run { Text = bullet, FontWeight = FontWeights.SemiBold });
                    ParseInlineMarkdown(activeParagraph.Inlines, trimmed[(dotIndex + 2)..]);
                }
                else ParseInlineMarkdown(activeParagraph.Inlines, line);
            }
            else ParseInlineMarkdown(activeParagraph.Inlines, line);
        }
    }

    /// <summary>
    /// Appends to the given collection without clearing it, so list prefixes added before the call
    /// stay in front.
    /// </summary>
    private void ParseInlineMarkdown(InlineCollection inlines, string? text)
    {
        if (string.IsNullOrEmpty(text)) return;
        foreach (Match match in InlineMarkdownRegex.Matches(text))
        {
            if (match.Groups[1].Success)
            {
                string val = match.Groups[1].Value;
                // The range slices strip the delimiters matched by each group: three characters
                // from each end here, two for bold, one for italic and code.
                inlines.Add(new Run { Text = val[3..^3], FontWeight = FontWeights.Bold, FontStyle = Windows.UI.Text.FontStyle.Italic });
            }
            else if (match.Groups[2].Success)
            {
                string val = match.Groups[2].Value;
                inlines.Add(new Run { Text = val[2..^2], FontWeight = FontWeights.Bold });
            }
            else if (match.Groups[3].Success)
            {
                string val = match.Groups[3].Value;
                inlines.Add(new Run { Text = val[1..^1], FontStyle = Windows.UI.Text.FontStyle.Italic });
            }
            else if (match.Groups[4].Success)
            {
                string val = match.Groups[4].Value;
                inlines.Add(new Run { Text = val[1..^1], FontFamily = new FontFamily("Consolas"), FontWeight = FontWeights.Medium });
            }
            else inlines.Add(new Run { Text = match.Value });
        }
    }
}
