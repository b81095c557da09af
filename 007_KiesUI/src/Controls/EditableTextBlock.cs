/*
 * Shows a text that the user can edit in place, such as a playlist's or a device's name in the
 * sidebar.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Kies.UI.Controls
{
    /// <summary>
    /// Shows a text that becomes a LenTextBox for editing and back again, with IsInEditMode driving
    /// both halves: its change callback calls BeginEdit or EndEdit, so the mouse, key and focus
    /// handlers only set that property. EndEdit commits to Text before it raises the bubbling
    /// EditableTextChanged event.
    /// </summary>
    public delegate void EditableTextChangedEventHandler(object sender, EditableTextChangedEventArgs e);

    public class EditableTextChangedEventArgs : RoutedEventArgs
    {
        public EditableTextChangedEventArgs(RoutedEvent routedEvent, object source, string oldValue, string newValue)
            : base(routedEvent, source)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public string OldValue { get; private set; }

        public string NewValue { get; set; }
    }

    /// <summary>
    /// Shows Text as a text block; in edit mode a LenTextBox takes its place. A double click starts
    /// the edit; a disabled control never enters edit mode. Enter or leaving the box ends the edit:
    /// Text takes the new text, then EditableTextChanged is raised with the old and new text;
    /// Escape cancels.
    /// </summary>
    public class EditableTextBlock : ContentControl
    {
        /// <summary>
        /// Binds two-way by default, so a committed edit reaches a bound source; OnTextChanged
        /// copies each change into the display text block.
        /// </summary>
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(EditableTextBlock),
            new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnTextChanged));

        /// <summary>
        /// Also two-way by default, so a bound view model can start or end an edit by setting it,
        /// as the key handlers do.
        /// </summary>
        public static readonly DependencyProperty IsInEditModeProperty = DependencyProperty.Register("IsInEditMode", typeof(bool), typeof(EditableTextBlock),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnIsInEditModeChanged));

        public static readonly RoutedEvent EditableTextChangedEvent = EventManager.RegisterRoutedEvent("EditableTextChanged", RoutingStrategy.Bubble,
            typeof(EditableTextChangedEventHandler), typeof(EditableTextBlock));

        private readonly TextBlock _textBlock = new TextBlock();
        private readonly LenTextBox _textBox = new LenTextBox();
        /// <summary>
        /// Escape sets it before edit mode is left, EndEdit reads it, and each BeginEdit clears it.
        /// </summary>
        private bool _isCanceled;

        public EditableTextBlock()
        {
            _textBox.KeyDown += TextBox_KeyDown;
            _textBox.LostKeyboardFocus += TextBox_LostKeyboardFocus;
            // The default value raises no change callback, so the display text is set here once.
            _textBlock.Text = Text;
            Content = _textBlock;
        }

        public event EditableTextChangedEventHandler EditableTextChanged
        {
            add { AddHandler(EditableTextChangedEvent, value); }
            remove { RemoveHandler(EditableTextChangedEvent, value); }
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public bool IsInEditMode
        {
            get { return (bool)GetValue(IsInEditModeProperty); }
            set { SetValue(IsInEditModeProperty, value); }
        }

        private static void OnTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((EditableTextBlock)d)._textBlock.Text = e.NewValue as string;
        }

        private static void OnIsInEditModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            EditableTextBlock control = (EditableTextBlock)d;
            if ((bool)e.NewValue && !control.IsEnabled)
            {
                // Put back after the change in progress, so that a binding hands it to its source.
                control.Dispatcher.BeginInvoke(new System.Action(() => control.IsInEditMode = false));
            }
            else if ((bool)e.NewValue)
            {
                control.BeginEdit();
            }
            else
            {
                control.EndEdit();
            }
        }

        private void BeginEdit()
        {
            _isCanceled = false;
            _textBox.Text = Text;
            Content = _textBox;
            _textBox.SelectAll();
            // Focus is posted to the dispatcher rather than given at once, so it runs after the
            // current change, once the text box has replaced the text block as Content.
            Dispatcher.BeginInvoke(new System.Action(() => _textBox.Focus()));
        }

        private void EndEdit()
        {
            // Nothing happens when no edit is showing, such as when the posted reset of a disabled
            // control sets IsInEditMode back to false.
            if (Content != _textBox)
            {
                return;
            }
            // The text block comes back before the cancel check, so Escape or an unchanged text,
            // such as "Rock" left as "Rock", still leaves edit mode; only the commit and the event
            // are skipped.
            Content = _textBlock;
            string oldValue = Text;
            string newValue = _textBox.Text;
            if (_isCanceled || oldValue == newValue)
            {
                return;
            }
            // Text is set first, so the display and any bound source already hold the new text
            // when the event's handlers run.
            Text = newValue;
            RaiseEvent(new EditableTextChangedEventArgs(EditableTextChangedEvent, this, oldValue, newValue));
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            // Marking the double click handled keeps it from bubbling on to the elements above.
            if (e.ClickCount == 2 && !IsInEditMode)
            {
                IsInEditMode = true;
                e.Handled = true;
            }
        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                IsInEditMode = false;
                e.Handled = true;
            }
            else if (e.Key == Key.Escape)
            {
                // Set before leaving edit mode, because the change callback runs EndEdit at once
                // and reads it there.
                _isCanceled = true;
                IsInEditMode = false;
                e.Handled = true;
            }
        }

        private void TextBox_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Leaving the box commits like Enter; after Enter or Escape the value is already
            // false, so setting it again raises no callback.
            IsInEditMode = false;
        }
    }
}
