/*
 * Shows the current level of one upgrade, chosen by thisText, as a "+N" label that is read from
 * GM's static upgrade counters every frame.
 */
using UnityEngine;

public class UpgradeText : MonoBehaviour {

	TextMesh tm;

	public enum Upgrade {MAXE, ZDMG, ZRNG, XDMG, XRNG, DEF};
	public Upgrade thisText;

	// Use this for initialization
	void Start () {
		tm = GetComponent<TextMesh>();
	}
	
	// Update is called once per frame
	void Update () {
		if(thisText == Upgrade.MAXE) tm.text = "+" + GM.maxFuelUG;
		else if(thisText == Upgrade.ZDMG) tm.text = "+" + GM.zDamageUG;
		else if(thisText == Upgrade.ZRNG) tm.text = "+" + GM.zRangeUG;
		else if(thisText == Upgrade.XDMG) tm.text = "+" + GM.xDamageUG;
		else if(thisText == Upgrade.XRNG) tm.text = "+" + GM.xRangeUG;
		else if(thisText == Upgrade.DEF) tm.text = "+" + GM.defenseUG;

		// A label that reads exactly "+4" turns dark blue, and nothing here sets the color back.
		if(tm.text == "+4") tm.color = new Color32(0,64,128,255);
	}
}
