/*
 * Gives every menu the same lifecycle. Init runs once and starts the menu hidden, wired to
 * MenuManager. ShowMenu activates it and allows closing. CloseMenu plays the MenuHide animation
 * when there is an animator; otherwise it calls onCloseMenuAnimationComplete, which hides the menu
 * at once. Showing and hiding are both reported to MenuManager through the stored callbacks.
 */
using UnityEngine;

/// <summary>
/// Base class for each menu (for menu transition effect).
/// </summary>
public class Menu : MonoBehaviour
{
	public delegate void OnShowMenu(Menu menu);
	public OnShowMenu OnShowMenuFunc;

	public delegate void OnHideMenu(Menu menu);
	public OnHideMenu OnHideMenuFunc;

	protected Animator animator;
	protected bool canClose;
	protected bool isInit;
	protected bool isAppearFromTop = true;

	public virtual void Init()
	{
		// The isInit guard makes repeated calls do nothing, so subclasses can safely call
		// base.Init.
		if (!isInit)
		{
			isInit = true;
			canClose = false;
			animator = GetComponent<Animator>();
			gameObject.SetActive(false);

			// It's just a way to achieve function callback without having to specify them in editor.
			OnShowMenuFunc = new OnShowMenu(MenuManager.Instance.OnShowMenu);
			OnHideMenuFunc = new OnHideMenu(MenuManager.Instance.OnHideMenu);
		}
	}

	public virtual void UpdateLocale()
	{

	}

	public virtual void ShowMenu()
	{
		canClose = true;

		// Only animated menus that appear from the top start 2000 units above their place;
		// subclasses clear isAppearFromTop to skip this.
		if (animator != null && animator.enabled && isAppearFromTop)
		{
			GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 2000);
		}
		
		gameObject.SetActive(true);

		if (OnShowMenuFunc != null)
		{
			OnShowMenuFunc(this);
		}
	}
	
	public virtual void CloseMenu()
	{
		if (animator != null)
		{
			// With an animator, the hide waits for onCloseMenuAnimationComplete instead of
			// deactivating at once.
			animator.Play("MenuHide");
		}
		else
		{
			onCloseMenuAnimationComplete();
		}
	}

	protected virtual void onShowMenuAnimationComplete()
	{

	}

	protected virtual void onCloseMenuAnimationComplete()
	{
		HideMenu();
	}

	public virtual void HideMenu()
	{
		// Resets canClose, so the next close is ignored until ShowMenu sets it again.
		canClose = false;
		gameObject.SetActive(false);
		
		if (OnHideMenuFunc != null)
		{
			OnHideMenuFunc(this);
		}
	}
}
