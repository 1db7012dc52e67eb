/*
 * Presses are handed down the ChildTree chain, and a base handler returns true only when some
 * child's override reports the input handled, so a window with no child returns false. The active
 * flag is only stored and read here; none of these handlers checks it.
 */
using UnityEngine;

/// <summary>
/// A window in the menu input chain: input goes to the open child first, else to this window
/// while it is active.
/// </summary>
public class UIInputTree : MonoBehaviour
{
	public UIInputTree ChildTree;

	/// <summary>
	/// Starts false; EndMode and DeActiveMode both clear it, so they differ only in what callers
	/// mean by them.
	/// </summary>
	bool mActive;

	public void SetChild(UIInputTree child)
	{
		ChildTree = child;
	}

	public void DelChild()
	{
		ChildTree = null;
	}

	//入力受付開始
	public void StartMode()
	{
		mActive = true;
	}

	//入力受付終了
	public void EndMode()
	{
		mActive = false;
	}

	//入力受付停止
	public void DeActiveMode()
	{
		mActive = false;
	}

	public bool IsActiveMode()
	{
		return mActive;
	}

	/// <summary>
	/// Drops the link to the child without calling Remove on the child.
	/// </summary>
	public virtual void Remove()
	{
		ChildTree = null;
		mActive = false;
	}

	public virtual bool OnLeft(int pad_index = 0)
	{
		return ChildTree != null && ChildTree.OnLeft(pad_index);
	}

	public virtual bool OnRight(int pad_index = 0)
	{
		return ChildTree != null && ChildTree.OnRight(pad_index);
	}

	public virtual bool OnUp(int pad_index = 0)
	{
		return ChildTree != null && ChildTree.OnUp(pad_index);
	}

	public virtual bool OnDown(int pad_index = 0)
	{
		return ChildTree != null && ChildTree.OnDown(pad_index);
	}

	public virtual bool OnEnter(int pad_index = 0)
	{
		return ChildTree != null && ChildTree.OnEnter(pad_index);
	}

	public virtual bool OnReturn(int pad_index = 0)
	{
		return ChildTree != null && ChildTree.OnReturn(pad_index);
	}

	public virtual bool OnBtn(int pad_index, int btn_index)
	{
		return ChildTree != null && ChildTree.OnBtn(pad_index, btn_index);
	}
}
