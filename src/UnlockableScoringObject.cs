/*
 * Links a ScoringObject to a player ability. If GameRoot.Game already has the ability, the object
 * removes itself; otherwise activating the ScoringObject grants the ability. Both subscribing and
 * unsubscribing are skipped when GameRoot is missing.
 */
using UnityEngine;

public class UnlockableScoringObject : MonoBehaviour {

    public GameManager.PlayerAbilities linkedAbility;

    private void OnEnable() {
        if (null == GameRoot.instance) {
            return;
        }

        if (GameRoot.Game.HasPlayerAbility(linkedAbility)) {
            Destroy(gameObject);
        }
        else {
            var scoring = GetComponent<ScoringObject>();
            scoring.onObjectActivated += HandleonObjectActivated;
        }

    }

    private void OnDisable() {
        if (null == GameRoot.instance) {
            return;
        }
        var scoring = GetComponent<ScoringObject>();
        scoring.onObjectActivated -= HandleonObjectActivated;
    }

    private void HandleonObjectActivated(ScoringObject self) {
        GameRoot.Game.AddAbility(linkedAbility);
    }
}
