/*
 * Signature for handlers taking a sender object and a DrawItemEventArgs.
 */
namespace OpenNETCF.Windows.Forms
{
  public delegate void DrawItemEventHandler(object sender, DrawItemEventArgs e);
}
