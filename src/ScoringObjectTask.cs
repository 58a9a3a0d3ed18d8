/*
 * Counts hits on scoring objects of one chosen type as progress for its mission. Activate
 * subscribes to the game's hit event and Deactivate unsubscribes; activating twice without
 * deactivating subscribes twice, and each hit then counts twice.
 */
using UnityEngine;

public class ScoringObjectTask : Task
{
    public ScoringObjectType scoringObject;

    public override void Activate(Mission parentMission)
    {
        base.Activate(parentMission);

        // Without a GameRoot instance the task never subscribes, so it cannot make progress.
        if (GameRoot.instance != null)
        {
            GameRoot.Game.onHitScoringObject += HandleonHitScoringObject;
        }
    }

    void HandleonHitScoringObject(ScoringObject objectRef, int score)
    {
        if (objectRef.objectType == scoringObject)
        {
            // Each matching hit adds exactly one to progress; the hit's score value is ignored.
            UpdateProgress (progress + 1);
        }
    }

    public override void Deactivate()
    {
        base.Deactivate();

        if (GameRoot.instance != null)
        {
            GameRoot.Game.onHitScoringObject -= HandleonHitScoringObject;
        }
    }

    public override string GetStringData()
    {
		var desc = string.Empty;

        switch (scoringObject)
        {
            default:
				desc = "Activate {0} " + ScoringObject.GetObjectNameByType(scoringObject);
                break;
        }

        // Fills the {0} placeholder with the task amount as a plain integer, so an amount of 5
        // reads "Activate 5" followed by the object's name.
        return string.Format(desc, amount.ToString("D"));
    }

    public override string GetIconName()
    {
        // The icon name is the enum member name of the chosen object type.
        return System.Enum.GetName(typeof(ScoringObjectType), scoringObject);
    }
}
