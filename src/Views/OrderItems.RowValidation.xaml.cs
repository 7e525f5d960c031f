/*
 * Validates a numeric cell in an order-line row on the OrderItems page as the user edits it, and
 * rejects bad input with a Greek message dialog. The handler finds the row's Grid from the sender
 * and finds the ATLI line in orderitemsList by the TliAutoNumber held in the box's Tag. It then
 * checks the box named fieldName. Any field must pass TextBoxValidation.ValidateNumeric. The
 * discount fields discA and discB must also each stay at or below 100 and together stay at or
 * below 100, and a positive B needs an A that is neither 0 nor 100. While a dialog is open the box
 * shows red with white text, then returns to white with blue text.
 */
using System;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Text.RegularExpressions;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.UI;
using Windows.UI.Popups;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Navigation;
using WinPOS.Models;
using WinPOS.DataAccessLayer;

namespace WinPOS.Views
{
    public sealed partial class OrderItems : Page
    {
        /// <summary>
        /// The method is async void, so callers cannot await it, and it returns to its caller at
        /// the first dialog. Every step after an await runs only once the user dismisses that
        /// dialog. An exception thrown here, such as from a Convert call, goes to the UI thread's
        /// synchronization context rather than to the caller.
        /// </summary>
        private async void textbox_RowValidation(object sender, string fieldName)
        {

            // White and blue are the box's normal background and text colors, restored after each
            // dialog. Red with white text marks the rejected box while its dialog is open.
            SolidColorBrush gridColorWhite = new SolidColorBrush(Colors.White);
            SolidColorBrush gridColorBlue = new SolidColorBrush(Colors.Blue);
            SolidColorBrush gridColorRed = new SolidColorBrush(Colors.Red);
            SolidColorBrush gridColorWhiteText = new SolidColorBrush(Colors.White);
            // These hold the value of the other discount column in the same row. A blank box
            // leaves the value at 0, so it counts as no discount.
            decimal tliDisc1 = 0;
            decimal tliDisc2 = 0;

            // Nothing is checked while the page-level holding flag is set or while the AddItems
            // panel is not visible.
            if (!holding)
            {
                if (AddItems.Visibility == Windows.UI.Xaml.Visibility.Visible)
                {


                    // The cast throws InvalidCastException if the event did not come from a
                    // TextBox.
                    TextBox tbx = (TextBox)sender;

                    // This stays 0 when the box has no Tag, and the Tag check below then skips all
                    // validation.
                    int tliAutoNumber = 0;
                    if (tbx.Tag != null)
                    {
                        // Tag carries the line's TliAutoNumber as text. Convert.ToInt32 throws if the tag
                        // is not an integer string.
                        tliAutoNumber = Convert.ToInt32(tbx.Tag.ToString());
                    }

                    // grid is not a local, so this row's Grid stays stored on the page after the
                    // call. The explicit cast throws if the parent is another element type and
                    // yields null only when the box has no parent.
                    grid = (Grid)tbx.Parent;
                    if (tbx.Tag != null)
                    {
                        if (grid != null)
                        {
                            // This finds the box named fieldName in the row's name scope. If no
                            // element has that name, tbn is null and reading its Text on the next
                            // line throws.
                            TextBox tbn = (TextBox)grid.FindName(fieldName);
                            // An empty box is accepted without any check.
                            if (tbn.Text != null && tbn.Text != "")
                            {
                                // First throws when no line has this TliAutoNumber, so the null check
                                // below cannot catch a missing line. Only FirstOrDefault would
                                // return null here.
                                ATLI atli = orderitemsList.First(e => e.TliAutoNumber == tliAutoNumber);

                                if (atli != null)
                                {
                                    // A trailing dot is turned into a comma and the caret is moved
                                    // to the end, so typing continues after it: "12." becomes
                                    // "12,". Every dot in the text is replaced, not only the last
                                    // one.
                                    if (tbn.Text[tbn.Text.Length - 1] == '.')
                                    {
                                        tbn.Text = tbn.Text.Replace(".", ",");
                                        tbn.SelectionStart = tbn.Text.Length;
                                    }

                                    // Accepts digits with at most one comma, for example "12",
                                    // "12,5", ",5" and "12,", but not a lone ",". Convert.ToDecimal
                                    // below parses with the current culture, so a comma is read as
                                    // the decimal separator only under a culture that uses one.
                                    if (TextBoxValidation.ValidateNumeric(tbn.Text))
                                    {
                                        // Only the two discount fields get range checks.
                                        // unitprice, the quantities and any other field are
                                        // accepted once they are numeric.
                                        if (fieldName == "discA" || fieldName == "discB")
                                        {
                                            // Exactly 100 passes and 100,5 fails. This check runs
                                            // before the pair checks below, so each branch there
                                            // sees a single discount of at most 100.
                                            if (Convert.ToDecimal(tbn.Text) > 100)
                                            {
                                                tbn.Background = gridColorRed;
                                                tbn.Foreground = gridColorWhiteText;

                                                MessageDialog msgbox = new MessageDialog("Η Έκπτωση δεν πρέπει να υπερβαίνει το 100% ...");
                                                // The handler resumes here only after the dialog is
                                                // closed, which is when the normal colors come back.
                                                await msgbox.ShowAsync();


                                                tbn.Background = gridColorWhite;
                                                tbn.Foreground = gridColorBlue;

                                                if (fieldName == "discA")
                                                {
                                                    tbn.Text = atli.TliEkptosiPerCent.ToString();
                                                }
                                                if (fieldName == "discB")
                                                {
                                                    tbn.Text = atli.TliEkptosi2.ToString();
                                                }
                                                if (tbn.Text != "")
                                                {
                                                    tbn.Text = "";
                                                }

                                            }
                                            else
                                            {
                                                if (fieldName == "discA")
                                                {
                                                    // This reads discB from the same row, and a blank
                                                    // box means 0.
                                                    TextBox tbnb = (TextBox)grid.FindName("discB");
                                                    if (tbnb.Text != "")
                                                    {
                                                        tliDisc2 = Convert.ToDecimal(tbnb.Text);
                                                    }

                                                    // When A is entered as 100 while B is already 100, B
                                                    // is blanked without a message.
                                                    if (Convert.ToDecimal(tbn.Text) == 100 && tliDisc2 == 100)
                                                    {

                                                        // Clearing tliDisc2 as well keeps the sum check
                                                        // below consistent with the now blank box.
                                                        tbnb.Text = "";
                                                        tliDisc2 = 0;
                                                    }


                                                    // Example: A = 60 with B = 50 gives 110, so A is
                                                    // blanked and B is kept. A = 100 with B = 100 first
                                                    // blanks B, so the sum is 100 and A stays.
                                                    if (Convert.ToDecimal(tbn.Text) + tliDisc2 > 100)
                                                    {
                                                        tbn.Background = gridColorRed;
                                                        tbn.Foreground = gridColorWhiteText;

                                                        MessageDialog msgbox = new MessageDialog("Το άθροισμα των 2 εκπτώσεων στην γραμμή δεν πρέπει να υπερβαίνει το 100% ...");
                                                        await msgbox.ShowAsync();

                                                        tbn.Background = gridColorWhite;
                                                        tbn.Foreground = gridColorBlue;



                                                        tbn.Text = "";
                                                    }
                                                }



                                                if (fieldName == "discB")
                                                {
                                                    // This reads discA from the same row. A blank A
                                                    // leaves tliDisc1 at 0, which the branch below
                                                    // treats as A not yet entered.
                                                    TextBox tbna = (TextBox)grid.FindName("discA");
                                                    if (tbna.Text != "")
                                                    {
                                                        tliDisc1 = Convert.ToDecimal(tbna.Text);
                                                    }

                                                    // A B of 0 skips every check below, so it is
                                                    // accepted whatever A holds.
                                                    if (Convert.ToDecimal(tbn.Text) > 0)
                                                    {
                                                        // A positive B is refused outright when A is 100,
                                                        // because any sum would then exceed 100.
                                                        if (tliDisc1 == 100)
                                                        {
                                                            tbn.Background = gridColorRed;
                                                            tbn.Foreground = gridColorWhiteText;

                                                            MessageDialog msgbox = new MessageDialog("Δεν επιτρέπεται Έκπτωση B, αφού η Έκπτωση A είναι 100% ...");
                                                            await msgbox.ShowAsync();

                                                            tbn.Background = gridColorWhite;
                                                            tbn.Foreground = gridColorBlue;

                                                            tbn.Text = atli.TliEkptosi2.ToString();
                                                            if (tbn.Text != "")
                                                            {
                                                                tbn.Text = "";
                                                            }

                                                        }
                                                        else if (tliDisc1 == 0)
                                                        {
                                                            // This is reached when A is blank or 0. B is
                                                            // refused, and focus moves to A so the user enters A
                                                            // first.
                                                            tbn.Background = gridColorRed;
                                                            tbn.Foreground = gridColorWhiteText;

                                                            MessageDialog msgbox = new MessageDialog("Εισάγετε πρώτα την Έκπτωση Α ...");
                                                            await msgbox.ShowAsync();

                                                            tbn.Background = gridColorWhite;
                                                            tbn.Foreground = gridColorBlue;

                                                            tbn.Text = atli.TliEkptosi2.ToString();
                                                            if (tbn.Text != "")
                                                            {
                                                                tbn.Text = "";
                                                            }

                                                            // Focus moves only after the dialog is closed,
                                                            // because this line follows the await.
                                                            tbna.Focus(Windows.UI.Xaml.FocusState.Programmatic);
                                                        }
                                                        else
                                                        {
                                                            // Example: A = 70 and B = 40 give 110, so B is
                                                            // blanked and A is kept.
                                                            if (Convert.ToDecimal(tbn.Text) + tliDisc1 > 100)
                                                            {
                                                                tbn.Background = gridColorRed;
                                                                tbn.Foreground = gridColorWhiteText;

                                                                MessageDialog msgbox = new MessageDialog("Το άθροισμα των 2 εκπτώσεων στην γραμμή δεν πρέπει να υπερβαίνει το 100% ...");
                                                                await msgbox.ShowAsync();

                                                                tbn.Background = gridColorWhite;
                                                                tbn.Foreground = gridColorBlue;



                                                                tbn.Text = "";
                                                            }
                                                        }
                                                    }
                                                }

                                            }
                                        }

                                    }
                                    else
                                    {
                                        // Text that fails the numeric check lands here, whatever
                                        // the field name.
                                        tbn.Background = gridColorRed;
                                        tbn.Foreground = gridColorWhiteText;
                                        MessageDialog msgbox = new MessageDialog("Πρέπει να εισάγετε μόνο νούμερα ...");
                                        await msgbox.ShowAsync();

                                        tbn.Background = gridColorWhite;
                                        tbn.Foreground = gridColorBlue;

                                        // Each field name maps to the ATLI property its box shows.
                                        // unitprice maps to TliPrice, unitsA and unitsB to
                                        // TliPosotitaA and TliPosotitaB, qtyfA and qtyfB to
                                        // TliPosotitaFreeA and TliPosotitaFreeB, and discA and
                                        // discB to TliEkptosiPerCent and TliEkptosi2.
                                        if (fieldName == "unitprice")
                                        {
                                            tbn.Text = atli.TliPrice.ToString();
                                        }
                                        if (fieldName == "unitsA")
                                        {
                                            tbn.Text = atli.TliPosotitaA.ToString();
                                        }
                                        if (fieldName == "unitsB")
                                        {
                                            tbn.Text = atli.TliPosotitaB.ToString();
                                        }
                                        if (fieldName == "qtyfA")
                                        {
                                            tbn.Text = atli.TliPosotitaFreeA.ToString();
                                        }
                                        if (fieldName == "qtyfB")
                                        {
                                            tbn.Text = atli.TliPosotitaFreeB.ToString();
                                        }
                                        if (fieldName == "discA")
                                        {
                                            tbn.Text = atli.TliEkptosiPerCent.ToString();
                                        }
                                        if (fieldName == "discB")
                                        {
                                            tbn.Text = atli.TliEkptosi2.ToString();
                                        }
                                        if (tbn.Text != "")
                                        {
                                            tbn.Text = "";
                                        }

                                    }
                                }
                            }
                        }



                    }


                }
            }
        }
    }
}
