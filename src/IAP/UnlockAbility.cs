/*
 * Grants the ability of every unlockable binding whose item id matches the purchased item's id, so
 * several matching bindings grant several abilities.
 */
using UnityEngine;

namespace IAP {
	public class UnlockAbility : IAPActionBase {
		public override void Execute(StoreItem item)
		{
			foreach (var binding in GameRoot.Game.unlockableItems) {
				// find binding for the purchased item
				if (binding.item.itemId == item.itemId) {
					GameRoot.Game.AddAbility(binding.ability);
				}
			}
		}
	}
}
