/*
 * Routes the diver's trigger contacts by the other collider's name: chests go to the chest, menu
 * and game, the three creatures go to their Game hit handlers, and anything else counts as a
 * collision.
 */
using UnityEngine;

public class DiverCollider : MonoBehaviour {

    private void OnTriggerEnter(Collider other)
    {
        if(other.name == "ChestCollider")
        {
            other.transform.parent.GetComponent<TreasureChest>().Collected();
            GameMenu.Instance.ChestCollected();
            Game.Instance.ChestCollected();
        }
        else if(other.name == "DolphinParent")
        {
            Game.Instance.DolphinHit();
        }
        else if(other.name == "SharkParent")
        {
            Game.Instance.SharkHit();
        }
        else if(other.name == "TurtleParent")
        {
            Game.Instance.TurtleHit();
        }
        else
        {
            // Only the first hit reports a collision and its death analytics.
            if(!Game.Instance.DiverCollided)
            {
                // "Bottom" is passed as a ground hit; every other name, including "Top", counts as
                // a barrel-style hit.
                Game.Instance.Collided(other.name == "Bottom");

                if(other.name != "Bottom" && other.name != "Top")
                {
                    //obstacle death
                    string obs = other.transform.parent.parent.name.Replace("(Clone)", string.Empty);
                    // The obstacle name comes from the collider's grandparent with the
                    // instantiation suffix stripped, so clones report under their prefab name.
                    FlurryHandler.Instance.DiedAtObstacle(obs);                
                }
            }
        }
    }

}
