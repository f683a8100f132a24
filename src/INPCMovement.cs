using UnityEngine;

/// <summary>
/// Movement callbacks for characters walked by a Follower, and the way story scripts send them
/// somewhere.
/// </summary>
public interface INPCMovement
{
    // Called by the Follower every physics step while walking in direction (x, y)
    void Move(float x, float y);

    // Called by the Follower when the character arrives or has to stop
    void StopMoving();

    // Walks to here, optionally relaying a storypoint on arrival and facing faceDir there
    void GoHere(Transform here, bool willKeepDistance, string eventWhenReachesTarget = "", Facing faceDir = Facing.Neutral);
}
