using UnityEngine;

[RequireComponent(typeof(UIButton))]
public class PurchaseEnergyButton : MonoBehaviour {
	float lastTimeChecked;
	public float updateInterval = 1f;
	public float maxPurchaseEnergy = 1f;
	
	void Update () {
		// The energy check is throttled to run once per updateInterval.
		if (Time.time - lastTimeChecked > updateInterval) {
			lastTimeChecked = Time.time;
			// check energy, can disable button - energy not full when purchase scheduled	
			bool canPurchase = true;
			
			// Purchasing is allowed only while energy is at or below maxPurchaseEnergy.
			if (GameRoot.Game.energy > maxPurchaseEnergy) {
				canPurchase = false;
			}
			
			GetComponent<UIButton>().isEnabled = canPurchase;
		}
	}
}
