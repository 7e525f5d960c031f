/*
 * Checks a value typed into one of an item row's numeric text boxes against the item it belongs
 * to. The row is found through the sender's parent Grid and its Tag, which holds the item code.
 * The input is then checked in order: first that it is numeric, then for the two discount fields
 * that each is 100 or less, and finally that the two discounts together stay at or under 100. On a
 * failed check the field turns red, a modal dialog is awaited, the colours are reset and the field
 * is cleared. The page-level flags holding and validating gate the whole check. This call also
 * sets the shared fields grid, text_calc, sender_obj and field_name.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.UI.Popups;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Navigation;
using Windows.Storage;
using Windows.Storage.Streams;
using Windows.Data.Json;
using System.Text.RegularExpressions;

using WinPOS.Models;
using WinPOS.DataAccessLayer;
using Windows.UI.Xaml.Media.Imaging;

namespace WinPOS.Views
{
    public sealed partial class Items : Page
    {
        /// <summary>
        /// Validates the field named fieldName in the same Grid as the sender, a TextBox whose Tag
        /// carries the item code. Because it is async void, callers are not told when the awaited
        /// dialogs finish, and code after an await runs only once the user closes the dialog. The
        /// discB flag reset at the end therefore also waits for any dialog shown on the way.
        /// </summary>
        private async void textbox_Validation(object sender, string fieldName)
        {
            // No check runs while holding is true. Execution still falls through to the discB step
            // at the end.
            if (holding == false)
            {
                // Validation is skipped when validating is false. The only place this method sets
                // it is the discB step at the end, which sets it back to true.
                if (validating)
                {
                    // Red background with white text marks an error while the dialog is open.
                    // White background with blue text is the normal look restored afterwards. The
                    // brush names do not match their colours.
                    SolidColorBrush oBrushgreen = new SolidColorBrush(Windows.UI.Colors.White);
                    SolidColorBrush oBrushblue = new SolidColorBrush(Windows.UI.Colors.Blue);
                    SolidColorBrush oBrushred = new SolidColorBrush(Windows.UI.Colors.Red);
                    SolidColorBrush oBrushred2 = new SolidColorBrush(Windows.UI.Colors.White);

                    // Both default to 0, so an empty partner discount box counts as no discount in
                    // the sum checks below.
                    decimal disca = 0;
                    decimal discb = 0;

                    var txtBx = (TextBox)sender;
                    // The Tag holds the item code used to match both the catalogue entry and any
                    // order line.
                    string stpIteCode = null; if (txtBx.Tag != null) stpIteCode = txtBx.Tag.ToString(); 

                    // Stored in the shared grid field. Sibling boxes such as discA and discB are
                    // looked up by name inside this Grid.
                    grid = (Grid)txtBx.Parent;

                    if (txtBx.Tag != null && grid != null)
                    {
                        // The box that is checked is the one named fieldName in the sender's Grid,
                        // not necessarily the sender itself.
                        TextBox valueBx = (TextBox)grid.FindName(fieldName);
                        // An empty field is left as it is. No message is shown and no shared state
                        // is set.
                        if (valueBx.Text != null && valueBx.Text != "")
                        {
                            var lstOfStp = itemsList;
                            // The item is matched by code in itemsList. First needs a match to
                            // exist in itemsList.
                            ASTP item = lstOfStp.First(p => p.StpIteCode == stpIteCode);

                            if (item != null)
                            {
                                // Records that a calculation is pending and which box and field
                                // caused it, so other page code can act on it through these
                                // fields.
                                text_calc = true;
                                sender_obj = sender;
                                field_name = fieldName;

                                // A trailing "." is turned into ",", for example "12." becomes
                                // "12,". Every dot in the text is replaced, not only the last one.
                                // The caret is then put back at the end so typing carries on after
                                // the comma.
                                if (valueBx.Text[valueBx.Text.Length - 1] == '.')
                                {
                                    valueBx.Text = valueBx.Text.Replace(".", ",");
                                    valueBx.SelectionStart = valueBx.Text.Length;
                                }

                                // This accepts digits with at most one comma, such as "12,5" or
                                // "12,", but not a lone ",". Convert.ToDecimal parses with the
                                // current culture, so the comma is read as a decimal separator
                                // only where that culture uses one.
                                if (TextBoxValidation.ValidateNumeric(valueBx.Text))
                                {
                                    // The range and sum checks below apply only to the two
                                    // discount fields. Other numeric fields pass once they are
                                    // numeric.
                                    if (fieldName == "discA" || fieldName == "discB")
                                    {
                                        // A single discount above 100, for example 120, is
                                        // rejected before any sum with the other discount is
                                        // worked out.
                                        if (Convert.ToDecimal(valueBx.Text) > 100)
                                        {
                                            valueBx.Background = oBrushred;
                                            valueBx.Foreground = oBrushred2;
                                            
                                            // The dialog is awaited so the red colouring stays in
                                            // place until the user closes it.
                                            var deleteProductMessageDialog = new MessageDialog("Η Έκπτωση δεν πρέπει να υπερβαίνει το 100% ...");

                                            // Show the message dialog and wait until the user completes it
                                            await deleteProductMessageDialog.ShowAsync();

                                            // The normal colours come back only after the dialog
                                            // closes.
                                            valueBx.Background = oBrushgreen;
                                            valueBx.Foreground = oBrushblue;

                                            // Find this item in new itemlineORder                                        
                                            var lstOfNewItemLines = this.neworderitemsList;
                                            // The value to fall back to is taken first from the
                                            // order line with the same item code, and otherwise
                                            // from the catalogue item's own discount.
                                            ATLI oItem = lstOfNewItemLines.FirstOrDefault(itm => itm.TliIteCode == item.StpIteCode);

                                            if(oItem != null)
                                            {
                                                if (fieldName == "discA")
                                                {
                                                    valueBx.Text = oItem.TliEkptosiPerCent.ToString();
                                                }
                                                if (fieldName == "discB")
                                                {
                                                    valueBx.Text = oItem.TliEkptosi2.ToString();
                                                }                                                                      
                                            }
                                            else
                                            {
                                                if (fieldName == "discA")
                                                {                                                  
                                                    valueBx.Text = item.DiscountA.ToString();
                                                }
                                                if (fieldName == "discB")
                                                {
                                                    valueBx.Text = item.DiscountB.ToString();
                                                }
                                            }

                                            // Any non-empty restored text is then cleared. So
                                            // after a rejected value the field ends up empty, not
                                            // holding the restored number.
                                            if (valueBx.Text != "")
                                            {
                                                valueBx.Text = "";
                                            }
                                        }
                                        else
                                        {
                                            // discA is checked against whatever is currently in
                                            // the discB box of the same row.
                                            if (fieldName == "discA")
                                            {
                                                TextBox discBvalueBx = (TextBox)grid.FindName("discB");
                                                if (discBvalueBx.Text != "")
                                                {
                                                    // A non-empty discB is parsed with the current
                                                    // culture, like the value being checked.
                                                    discb = Convert.ToDecimal(discBvalueBx.Text);
                                                }
                                                // A discount A of 100 leaves no room for a second
                                                // discount. A discount B of 100 is therefore cleared.
                                                if (Convert.ToDecimal(valueBx.Text) == 100 && discb == 100)
                                                {
                                                    discBvalueBx.Text = "";
                                                    discb = 0;
                                                }

                                                // Example: discA 70 with discB 40 gives 110, so
                                                // discA is cleared and discB keeps 40. With discA
                                                // 100 and discB 100, the step above has already
                                                // cleared discB, so the sum is 100 and passes.
                                                if (Convert.ToDecimal(valueBx.Text) + discb > 100)
                                                {
                                                    valueBx.Background = oBrushred;
                                                    valueBx.Foreground = oBrushred2;

                                                    var deleteProductMessageDialog = new MessageDialog("Το άθροισμα των 2 εκπτώσεων στην γραμμή δεν πρέπει να υπερβαίνει το 100% ...");

                                                    // Show the message dialog and wait until the user completes it
                                                    await deleteProductMessageDialog.ShowAsync();

                                                    valueBx.Background = oBrushgreen;
                                                    valueBx.Foreground = oBrushblue;
                                                    // Only the field being edited is cleared. The
                                                    // partner discount is kept.
                                                    valueBx.Text = "";
                                                }
                                            }
                                            if (fieldName == "discB")
                                            {
                                                // For discB the check goes the other way: the value
                                                // already in discA decides what discB may be.
                                                TextBox discAvalueBx = (TextBox)grid.FindName("discA");
                                                if (discAvalueBx.Text != "")
                                                {
                                                    // An empty discA leaves disca at 0, which the branch
                                                    // below treats as "discount A not entered".
                                                    disca = Convert.ToDecimal(discAvalueBx.Text);
                                                }

                                                // A discB of exactly 0 skips every check, so zero is
                                                // always accepted whatever discA holds.
                                                if (Convert.ToDecimal(valueBx.Text) > 0)
                                                {
                                                    // When discA is already 100, any positive discB is
                                                    // refused.
                                                    if (disca == 100)
                                                    {
                                                        valueBx.Background = oBrushred;
                                                        valueBx.Foreground = oBrushred2;

                                                        var deleteProductMessageDialog = new MessageDialog("Δεν επιτρέπεται Έκπτωση B, αφού η Έκπτωση A είναι 100% ...");

                                                        // Show the message dialog and wait until the user completes it
                                                        await deleteProductMessageDialog.ShowAsync();

                                                        valueBx.Background = oBrushgreen;
                                                        valueBx.Foreground = oBrushblue;
                                                        // Find this item in new itemlineORder                                        
                                                        var lstOfNewItemLines = this.neworderitemsList;
                                                        // As for discA, the fallback value is read from the
                                                        // order line when one exists and from the catalogue
                                                        // item otherwise, and it is then cleared below.
                                                        ATLI oItem = lstOfNewItemLines.FirstOrDefault(itm => itm.TliIteCode == item.StpIteCode);

                                                        if (oItem != null)
                                                        {
                                                            valueBx.Text = oItem.TliEkptosi2.ToString();                                                   
                                                        }
                                                        else
                                                        {
                                                            valueBx.Text = item.DiscountB.ToString();
                                                        }

                                                        if (valueBx.Text != "")
                                                        {
                                                            valueBx.Text = "";
                                                        }
                                                    }
                                                    else if(disca == 0)
                                                    {                                                
                                                        // discB may not be filled before discA. This covers
                                                        // both an empty discA box and a discA of 0.
                                                        valueBx.Background = oBrushred;
                                                        valueBx.Foreground = oBrushred2;

                                                        var deleteProductMessageDialog = new MessageDialog("Εισάγετε πρώτα την Έκπτωση Α ...");

                                                        // Show the message dialog and wait until the user completes it
                                                        await deleteProductMessageDialog.ShowAsync();

                                                        valueBx.Background = oBrushgreen;
                                                        valueBx.Foreground = oBrushblue;

                                                        // Find this item in new itemlineORder                                        
                                                        var lstOfNewItemLines = this.neworderitemsList;
                                                        ATLI oItem = lstOfNewItemLines.FirstOrDefault(itm => itm.TliIteCode == item.StpIteCode);

                                                        if (oItem != null)
                                                        {
                                                            valueBx.Text = oItem.TliEkptosi2.ToString();
                                                        }
                                                        else
                                                        {
                                                            valueBx.Text = item.DiscountB.ToString();
                                                        }

                                                        // Focus moves to discA only when the cleared box had
                                                        // restored text, guiding the user to fill discount A
                                                        // first.
                                                        if (valueBx.Text != "")
                                                        {
                                                            valueBx.Text = "";
                                                            var textBox = (TextBox)grid.FindName("discA");
                                                            textBox.Focus(FocusState.Programmatic);
                                                        }
                                                    }
                                                    else if (Convert.ToDecimal(valueBx.Text) + disca > 100)
                                                    {
                                                        // Reached only when 0 < discA < 100. Example: discA
                                                        // 60 with discB 50 gives 110, so discB is cleared
                                                        // and discA keeps 60.
                                                        valueBx.Background = oBrushred;
                                                        valueBx.Foreground = oBrushred2;

                                                        var deleteProductMessageDialog = new MessageDialog("Το άθροισμα των 2 εκπτώσεων στην γραμμή δεν πρέπει να υπερβαίνει το 100% ...");

                                                        // Show the message dialog and wait until the user completes it
                                                        await deleteProductMessageDialog.ShowAsync();

                                                        valueBx.Background = oBrushgreen;
                                                        valueBx.Foreground = oBrushblue;
                                                        valueBx.Text = "";
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // The value failed the numeric check. This branch covers every
                                    // field name, not only the discounts.
                                    valueBx.Background = oBrushred;
                                    valueBx.Foreground = oBrushred2;

                                    var deleteProductMessageDialog = new MessageDialog("Πρέπει να εισάγετε μόνο νούμερα ...");

                                    // Show the message dialog and wait until the user completes it
                                    await deleteProductMessageDialog.ShowAsync();

                                    valueBx.Background = oBrushgreen;
                                    valueBx.Foreground = oBrushblue;

                                    // Find this item in new itemlineORder                                        
                                    var lstOfNewItemLines = this.neworderitemsList;
                                    // The same order-line-first lookup picks a fallback for the
                                    // field, based on its name.
                                    ATLI oItem = lstOfNewItemLines.FirstOrDefault(itm => itm.TliIteCode == item.StpIteCode);

                                    if (oItem != null)
                                    {
                                        // Each known field name maps to one order-line property. A
                                        // name not listed here restores nothing.
                                        if (fieldName == "unitprice")
                                        {
                                            valueBx.Text = oItem.TliPrice.ToString();
                                        }
                                        if (fieldName == "unitsA")
                                        {
                                            valueBx.Text = oItem.TliPosotitaA.ToString();
                                        }
                                        if (fieldName == "unitsB")
                                        {
                                            valueBx.Text = oItem.TliPosotitaB.ToString();
                                        }
                                        if (fieldName == "qtyfA")
                                        {
                                            valueBx.Text = oItem.TliPosotitaFreeA.ToString();
                                        }
                                        if (fieldName == "qtyfB")
                                        {
                                            valueBx.Text = oItem.TliPosotitaFreeB.ToString();
                                        }
                                        if (fieldName == "discA")
                                        {
                                            valueBx.Text = oItem.TliEkptosiPerCent.ToString();
                                        }
                                        if (fieldName == "discB")
                                        {
                                            valueBx.Text = oItem.TliEkptosi2.ToString();
                                        }
                                    }
                                    else
                                    {
                                        // Without an order line, the matching catalogue item
                                        // property is used instead for the same set of field
                                        // names.
                                        if (fieldName == "unitprice")
                                        {
                                            valueBx.Text = item.UnitPrice.ToString();
                                        }
                                        if (fieldName == "unitsA")
                                        {
                                            valueBx.Text = item.UnitsA.ToString();
                                        }
                                        if (fieldName == "unitsB")
                                        {
                                            valueBx.Text = item.UnitsB.ToString();
                                        }
                                        if (fieldName == "qtyfA")
                                        {
                                            valueBx.Text = item.QtyFreeA.ToString();
                                        }
                                        if (fieldName == "qtyfB")
                                        {
                                            valueBx.Text = item.QtyFreeB.ToString();
                                        }
                                        if (fieldName == "discA")
                                        {
                                            valueBx.Text = item.DiscountA.ToString();
                                        }
                                        if (fieldName == "discB")
                                        {
                                            valueBx.Text = item.DiscountB.ToString();
                                        }
                                    }

                                    // As in the discount branches, the restored text is cleared,
                                    // so a non-numeric entry leaves the field empty.
                                    if (valueBx.Text != "")
                                    {
                                        valueBx.Text = "";
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // This runs on every call, whether or not the check above ran. A discB call turns
            // validating back on; no other field name changes it here.
            if (fieldName == "discB")
            {
                validating = true;
            }
        }
    }
}
