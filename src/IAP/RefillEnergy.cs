/*
 * Purchase action that refills the game's energy, whichever item was bought.
 */
using UnityEngine;

namespace IAP {
	public class RefillEnergy : IAPActionBase {
		public override void Execute(StoreItem item)
		{
			GameRoot.Game.RefillEnergy();
		}
	}
}
