/*
 * Source of an LPR image click: live or review, read or hit.
 */
namespace Lantedor.QualaZo.Common.Facades
{
    public enum LprImageClickedSource
    {
        LiveRead = 0,
        ReviewRead = 1,
        LiveHit = 2,
        ReviewHit = 3,
    }
}
