/*
 * Contract that returns a StringBuilder with icons substituted into text for a Rewired player.
 */
using System.Text;
using Rewired;

namespace DDDUI
{
    public interface IDisplayIcon
    {
        StringBuilder ReplaceIcons(string textToSet, Rewired.Player input);
    }
}
