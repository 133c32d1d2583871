/*
 * Swaps the displayed flag texture to the one at a language index, hiding the swap with a
 * squash-and-restore scale animation. Start shows the flag of the currently selected language.
 * ChangeFlag can run before Start, so it sets up the texture reference itself if needed.
 */
using UnityEngine;
using Prime31;

public class LanguageFlag : MonoBehaviour
{
	public FastGUITextureC[] Flags;
	private FastGUITextureC flag;
	private int new_flag = -1;
	
	void Start ()
	{
		flag = GetComponent<FastGUITextureC>();
		ChangeFlag(TextManager.selected_language_id);
	}
	
	public void ChangeFlag(int flag)
	{
		if(this.flag == null)
			Start ();
		
		new_flag = flag;
		GoTweenChain myChain = new GoTweenChain();
		GoTween t = Go.to(gameObject.transform, 0f, new GoTweenConfig().scale(new Vector3(this.transform.localScale.x, 0.001f, this.transform.localScale.z)));
        myChain.append(t);
		t = Go.to(gameObject.transform, 0.1f, new GoTweenConfig().onComplete(onChageFlag).scale(this.transform.localScale));
        myChain.append(t);
        myChain.play();
	}
	
	private void onChageFlag(AbstractGoTween tween)
	{
		// Runs when the grow-back tween completes, so the new texture appears once the flag has
		// regained full height.
		this.flag.texture = Flags[new_flag].texture;
	}
}
