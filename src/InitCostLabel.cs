/*
 * Shows the total salary costs, number-formatted and followed by the currency symbol, each time
 * the label is enabled.
 */
using UnityEngine;

public class InitCostLabel : MonoBehaviour {

	void OnEnable () {
        GameObject MMM = GameObject.Find("AssetManager");
        gameObject.GetComponent<UILabel>().text = "Total salary costs: " + CultureFormat.GetNumberFormat(MMM.GetComponent<ManagementModeManager>().GetTotalSalaryCosts()) + " " + Language.Get("CURRENCY_SYMBOL");
	}

    void Update() { 
    }
}
