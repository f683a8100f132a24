/*
 * Acts as a breakable minigame target. Any hit, with or without poison values, swaps in the broken
 * sprite, but only the first hit relays the score message, because isBroken guards it. Pushes are
 * ignored.
 */
using UnityEngine;

public class MinigameTargetController : MonoBehaviour, IHittable
{
    public SpriteRenderer spriteRender;
    public Sprite brokenSprite;
    private bool isBroken;

    public void GetHit(float damage)
    {
        spriteRender.sprite = brokenSprite;
        if(!isBroken){
            StorypointMessenger.Messenger.RelayMessage("IncreaseMinigameScore");
            isBroken = true;
        }
        
    }

    public void GetHit(float damage, float poisonAmount, float poisonTime)
    {
        spriteRender.sprite = brokenSprite;
        if(!isBroken){
            StorypointMessenger.Messenger.RelayMessage("IncreaseMinigameScore");
            isBroken = true;
        }
        
    }

    public void GetPushed(Vector3 direction, float thrust = 1)
    {
        
    }
}
