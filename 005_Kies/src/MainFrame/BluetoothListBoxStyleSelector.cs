/*
 * Style selector that alternates DefaultStyle and AlternateStyle across list items by each item's
 * position in the list.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;


namespace Kies.MainFrame
{
    public class BluetoothListBoxStyleSelector : StyleSelector
    {

        public Style DefaultStyle { get; set; }
        public Style AlternateStyle { get; set; }

        /// <summary>
        /// Position of the last styled item, counted from 1 and taken from the index of its
        /// container, so items may be styled in any order.
        /// </summary>
        int i = 0;

        public override Style SelectStyle(object item, DependencyObject container)
        {

            ItemsControl itemsControl = ItemsControl.ItemsControlFromItemContainer(container);

            if (itemsControl != null)
            {

                if (item == itemsControl.Items[0])
                {

                    i = 0;

                }

                // Example: items A, B and C give i = 1, 2 and 3, so A and C get DefaultStyle and B
                // gets AlternateStyle.
                i = itemsControl.ItemContainerGenerator.IndexFromContainer(container) + 1;

                // Use the no remainder from dividing by 2 to determine whether
                // to apply alternate style.
                if (i % 2 == 1)
                {

                    // uses the default style              
                    return DefaultStyle;
                }
                else
                {

                    // uses the alternate style       
                    return AlternateStyle;

                }

            }

            return null;
        }
    }

}
