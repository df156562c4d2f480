/*
 * Panel with no behaviour of its own: every lifecycle hook is empty, so only the base class acts.
 */
using Brarator.Unity;
using UnityEngine;

public class NotEnoughSilversPanel : DirePanelBase
{
	protected override void OnPanelAwake()
	{
	}

	protected override void OnPanelStart()
	{
	}

	protected override void OnPanelDestroy()
	{
	}

	protected override void OnPanelShow()
	{
	}

	protected override void OnPanelHide()
	{
	}

	protected override void OnPanelUpdate()
	{
	}
}
