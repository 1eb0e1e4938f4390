/*
 * Simulates a water cell attached to a Block. Every 0.25 to 1 seconds an exposed cell tries, in
 * this order, to fall into an empty cell, merge into water below, turn soil below into clay, or
 * even out with one side neighbour, by re-placing blocks named "water" plus an amount. Trigger
 * callbacks mark the player and chasing enemies as in water and push Rigidbodies upward. A cell
 * that finds no move clears isExposed and stops acting on later ticks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Water : MonoBehaviour
{
    /// <summary>
    /// Serves as both the upward-speed threshold and the scale of the buoyancy force.
    /// </summary>
    [SerializeField] 
    private float density;
    private FirstPersonMovement person;
    /// <summary>
    /// Once false, WaterTick returns at once; nothing in this class sets it back to true.
    /// </summary>
    public bool isExposed = true;
    /// <summary>
    /// The water units in this cell; merging caps a cell at 4.
    /// </summary>
    public int amount;
    /// <summary>
    /// A shared registry of live cells: each cell is added in Start and removed in OnDestroy.
    /// </summary>
    private static List<Water> cells = new List<Water>();

    // Start is called before the first frame update
    void Start()
    {
        cells.Add(this);
        StartCoroutine(WaterSpreadRoutine());
    }

    IEnumerator WaterSpreadRoutine()
    {
        while (true)
        {
            // The random wait staggers cells so neighbouring cells do not all update in the same
            // frame.
            yield return new WaitForSeconds(Random.Range(0.25f, 1f));
            WaterTick();
        }
    }

    void OnDestroy()
    {
        cells.Remove(this);
    }

    private void OnTriggerStay(Collider coll)
    {
        // Remembers the last player seen so OnDisable can clear that player's flag.
        FirstPersonMovement found = coll.gameObject.GetComponent<FirstPersonMovement>();
        if (found != null)
        {
            person = found;
            person.inWater = true;
        }
        Rigidbody rb = coll.gameObject.GetComponent<Rigidbody>();
        // Applies density * 15 each physics step while the body rises slower than density; with
        // density 2, a force of 30 pushes until the upward speed passes 2.
        if (rb != null && rb.velocity.y < density) {
            rb.AddForce(new Vector3(0, density * 15, 0));
        }

        ChasingEnemy enemy = coll.gameObject.GetComponent<ChasingEnemy>();
        if (enemy != null)
        {
            enemy.inWater = true;
        }
    }

    private void OnTriggerExit(Collider coll)
    {
        FirstPersonMovement found = coll.gameObject.GetComponent<FirstPersonMovement>();
        if (found != null)
        {
            found.inWater = false;
        }
        ChasingEnemy enemy = coll.gameObject.GetComponent<ChasingEnemy>();
        if (enemy != null)
        {
            enemy.inWater = false;
        }
    }

    /// <summary>
    /// Clears the flag when the cell is disabled, so a player standing in it is not left marked as
    /// in water.
    /// </summary>
    void OnDisable() {
        if (person != null)
        {
            person.inWater = false;
        }
    }

    private void WaterTick()
    {
        if (!isExposed)
        {
            return;
        }
        Block my = GetComponentInParent<Block>();
        if (my == null)
        {
            return;
        }

        Vector3[] lateral = new Vector3[]
        {
            new Vector3(0, 0, 1),
            new Vector3(1, 0, 0),
            new Vector3(0, 0, -1),
            new Vector3(-1, 0, 0),
        };


        Block below = my.GetAdjacent(new Vector3(0, -1, 0));
        if (below == null)
        {
            // With no cell below, the water is simply removed.
            my.Mine();
            return;
        }
        // An inactive cell below counts as empty, so the whole cell moves down: it places its own
        // type there and then mines itself.
        if (!below.gameObject.activeSelf)
        {
            Debug.Log("dropped water to empty block");
            below.Place(my.typeName);
            my.Mine();
            return;
        }
        // For example, 3 on top of 2 sums to 5 with 1 left over, so the top becomes water1 and the
        // lower cell water4; 1 on top of 2 gives 3, so the top is mined and the lower cell becomes
        // water3.
        if (below.GetComponentInChildren<Water>() && below.GetComponentInChildren<Water>().amount < 4)
        {
            int belowAmount = amount + below.GetComponentInChildren<Water>().amount;
            int left = 0;
            if (belowAmount > 4)
            {
                left = belowAmount - 4;
                belowAmount = 4;
            }
            if (left > 0)
            {
                Debug.Log("dropped " + (amount - left).ToString() + " water, leaving " + left.ToString() + " on top");
                my.Place("water" + left.ToString());
                below.Place("water4");
            }
            else
            {
                Debug.Log("dropped " + amount.ToString() + ", creating block with " + belowAmount.ToString() + " water");
                my.Mine();
                below.Place("water" + belowAmount.ToString());
            }
            return;
        }

        // A single unit over dirt, grass or clay soaks in: the soil below becomes clay and the
        // water is removed.
        if (amount == 1)
        {
            if (below.typeName == "dirt" || below.typeName == "grass" || below.typeName == "clay")
            {
                Debug.Log("created clay");
                below.Place("clay");
                my.Mine();
                return;
            }
        }

        // Checks +z, +x, -z, -x in order, and the first neighbour that can take water wins, so a
        // cell makes at most one move per tick.
        foreach (Vector3 dir in lateral)
        {
            Block adjacent = my.GetAdjacent(dir);
            if (adjacent == null)
            {
                continue;
            }
            int adjacentAmount = 0;
            // An inactive neighbour counts as holding 0, while an active neighbour that is not
            // water is skipped.
            if (adjacent.gameObject.activeSelf && adjacent.GetComponentInChildren<Water>())
            {
                adjacentAmount += adjacent.GetComponentInChildren<Water>().amount;
            } else if (adjacent.gameObject.activeSelf)
            {
                continue;
            }
            // Moves half the difference, rounded down: 4 against 1 moves 1, leaving 3 and 2. 2
            // against an empty cell moves 1, while a single unit never spreads sideways.
            int exchange = (amount - adjacentAmount) / 2;
            if (exchange > 0)
            {
                Debug.Log("shifted " + exchange.ToString() + " water");
                my.Place("water" + (amount - exchange).ToString());
                adjacent.Place("water" + (adjacentAmount + exchange).ToString());
                return;
            }
        }

        // Reached only when no fall, merge, soak or sideways move took place.
        isExposed = false;

    }
}
