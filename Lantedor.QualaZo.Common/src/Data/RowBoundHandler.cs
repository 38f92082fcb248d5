/*
 * Callback signature receiving only the row-bound event arguments, without any sender parameter.
 */
namespace Lantedor.QualaZo.Common.Data
{
    public delegate void RowBoundHandler(RowBoundEventArgs e);
}
