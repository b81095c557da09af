/*
 * Download-progress popup content that a host frame drives through the IPopupFrame contract. The
 * host subscribes to Closed and TitleChange, and the cancel button closes the popup by raising
 * Closed. DialogResult is a plain flag that stays false unless the host sets it.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Kies.UI.Dialogs;

namespace Kies.Popup
{
    /// <summary>
    /// WebDownLoaingPopup.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class WebDownLoaingPopup : UserControl, IPopupFrame
    {
        /// <summary>
        /// Backing delegates for the public Closed and TitleChange events, whose accessors combine
        /// and remove handlers explicitly.
        /// </summary>
        private event Close CloseEvent;
        private event SetTitle SetTitleEvent;
        private bool _DialogResult = false;

        public WebDownLoaingPopup()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(WebDownLoaingPopup_Loaded);
        }

        private void WebDownLoaingPopup_Loaded(object sender, RoutedEventArgs e)
        {
            btnCancel.Focus();
        }

        public event Close Closed
        {
            add
            {
                this.CloseEvent = (Close)Delegate.Combine(this.CloseEvent, value);
            }
            remove
            {
                this.CloseEvent = (Close)Delegate.Remove(this.CloseEvent, value);
            }
        }

        /// <summary>
        /// Raises Closed only when a handler is attached; with no subscriber the call does nothing.
        /// </summary>
        public void Close()
        {
            if (this.CloseEvent != null)
            {
                this.CloseEvent();
            }
        }

        public event SetTitle TitleChange
        {
            add
            {
                this.SetTitleEvent = (SetTitle)Delegate.Combine(this.SetTitleEvent, value);
            }
            remove
            {
                this.SetTitleEvent = (SetTitle)Delegate.Remove(this.SetTitleEvent, value);
            }
        }

        /// <summary>
        /// Invokes the title handlers directly, so a host must subscribe to TitleChange before this
        /// is called.
        /// </summary>
        public void SetTitle(string title)
        {
            this.SetTitleEvent(title);
        }


        public bool DialogResult
        {
            get { return _DialogResult; }
            set { _DialogResult = value; }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
