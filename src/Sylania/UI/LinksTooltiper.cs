/*
 * Shows Text in the shared link tooltip over this widget on hover and hides it on hover out.
 */
using UnityEngine;

namespace Sylania.UI
{
	public class LinksTooltiper : MonoBehaviour
	{
		[SerializeField] protected string Text;

	    void OnHover(bool isOver)
		{
		    if (isOver)
		    {
		        LinkTooltipView.Show(GetComponent<UIWidget>(), Text);
		    }
		    else
		    {
	            LinkTooltipView.Hide();
		    }
		}
	}
}
