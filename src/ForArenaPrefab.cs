/*
 * Tracks how many track points a car has reached in an arena race and shows box markers to match.
 * Each car contact adds one to the shared count in Progress.shop, once per enable. The count then
 * picks an arena-specific or standard marker set. Finish points hand out a ticket with a sound on
 * counts 2, 4 and 6. When the count reaches 7, the car's engine is stopped and three Silver boxes
 * are added on a repeat finish. The arena is then marked finished and RaceLogic ends the race.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Two kinds of instance share one count: finish points, with ThisFinishPoint set, and other
/// points, which show the opposite marker pattern.
/// </summary>
public class ForArenaPrefab : MonoBehaviour {
    /// <summary>
    /// Set on the first car contact after enabling, so one instance counts at most once until it is
    /// disabled and enabled again.
    /// </summary>
    public bool fin;
    /// <summary>
    /// Chooses which of the two patterns in checkboxes applies, and whether tickets are granted.
    /// </summary>
    public bool ThisFinishPoint;
    [Header("НЕМІНЯТИ!")]
    public List<GameObject> boxesConteiners = new List<GameObject>();
    /// <summary>
    /// Every marker list needs at least three entries, because checkboxes reads indexes 0 to 2
    /// directly.
    /// </summary>
    public List<GameObject> boxStandart = new List<GameObject>();
    public List<GameObject> boxArena1 = new List<GameObject>();
    public List<GameObject> boxArena2 = new List<GameObject>();
    public List<GameObject> boxArena3 = new List<GameObject>();
    /// <summary>
    /// Clearing fin lets this instance count again, and chek sets the markers from the count
    /// already stored in Progress.shop, without the contact's sound and ticket.
    /// </summary>
    void OnEnable()
    {
        fin = false;
       
         chek(false);
        
    }
    void OnTriggerEnter2D(Collider2D other)
    {

        
        // The car's root object and its children both count, but the fin flag keeps a second
        // collider from adding again.
        if (other.gameObject.CompareTag("CarMain") || other.gameObject.CompareTag("CarMainChild"))
        {
            if (!fin)
            {
                // The first contact only moves the count from 0 to 1. It does not refresh markers
                // or flip forward, so the markers set on enable at count 0 stay in place.
                if(Progress.shop.collBoxes==0)
                {
                    Progress.shop.collBoxes = 1;
                }
                else
                {
                    Progress.shop.collBoxes++;
                    chek(true);
                    // From the second contact on, every counted contact flips the shared direction
                    // flag.
                    Progress.shop.forward = !Progress.shop.forward;
                }
            
            // Seven contacts end the race: the first sets 1, and the next six raise it through 2
            // to 7, refreshing markers each time.
            if (Progress.shop.collBoxes == 7)
            {
                // The engine is stopped before any bonus or finish handling runs.
                RaceLogic.instance.car.EngineModule.Break(true);
                switch (Progress.shop.ArenaNumber)
                {
                    case 1:
                        {
                            // The flag is read before it is set, so the first finish of an arena
                            // gives no bonus and every later finish adds three Silver boxes.
                            if (Progress.shop.arena1fin)
                            {
                                RaceLogic.instance.boxes.Add(HudBox.BoxType.Silver);
                                RaceLogic.instance.boxes.Add(HudBox.BoxType.Silver);
                                RaceLogic.instance.boxes.Add(HudBox.BoxType.Silver);
                            }
                            Progress.shop.arena1fin = true;
                        }
                        break;
                    case 2:
                        {
                            if (Progress.shop.arena2fin)
                            {
                                RaceLogic.instance.boxes.Add(HudBox.BoxType.Silver);
                                RaceLogic.instance.boxes.Add(HudBox.BoxType.Silver);
                                RaceLogic.instance.boxes.Add(HudBox.BoxType.Silver);
                            }
                            Progress.shop.arena2fin = true;
                        }
                        break;
                    case 3:
                        {
                            if (Progress.shop.arena3fin)
                            {
                                RaceLogic.instance.boxes.Add(HudBox.BoxType.Silver);
                                RaceLogic.instance.boxes.Add(HudBox.BoxType.Silver);
                                RaceLogic.instance.boxes.Add(HudBox.BoxType.Silver);
                            }
                            Progress.shop.arena3fin = true;
                        }
                        break;
                }
               
                    // This runs after the bonus boxes, if any, have been added to RaceLogic's
                    // list.
                    RaceLogic.instance.OnFinish1();
               
            }
            // This is also set on the finishing contact, so a further trigger during the finish
            // cannot push the count past 7.
            fin = true;
            }
        }
    }
    /// <summary>
    /// chek runs on enable and after each counted contact. On the finishing contact the arena flag
    /// has not been set yet, so the first finish still uses that arena's own markers.
    /// </summary>
    void chek(bool contact)
    {
        // If ArenaNumber is not 1, 2 or 3, no container is activated and no markers change.
        switch (Progress.shop.ArenaNumber)
        {
            case 1:
                {
                    if(!Progress.shop.arena1fin)
                    {
                        boxesConteiners[0].SetActive(true);
                        checkboxes(boxArena1, contact);
                    }
                    else
                    {
                        boxesConteiners[3].SetActive(true);
                        checkboxes(boxStandart, contact);
                    }

                }
                break;
            case 2:
                {
                    if (!Progress.shop.arena2fin)
                    {
                        boxesConteiners[1].SetActive(true);
                        checkboxes(boxArena2, contact);
                    }
                    else
                    {
                        boxesConteiners[3].SetActive(true);
                        checkboxes(boxStandart, contact);
                    }

                   
                }
                break;
            case 3:
                {
                    if (!Progress.shop.arena3fin)
                    {
                        boxesConteiners[2].SetActive(true);
                        checkboxes(boxArena3, contact);
                    }
                    else
                    {
                        boxesConteiners[3].SetActive(true);
                        checkboxes(boxStandart, contact);
                    }

                   
                }
                break;
        }
    }
    /// <summary>
    /// The count picks a marker pattern. Counts outside 0 to 7 change nothing.
    /// </summary>
    void checkboxes(List<GameObject> boxes, bool contact)
    {
        if(ThisFinishPoint)
        {
            // Finish points count down: all markers at 1, the last two at 2 and 3, the last one at
            // 4 and 5, and none at 6 and 7. A contact that brings the count to 2, 4 or 6 plays a
            // sound and collects a ticket, using this point's x position rounded to an int and its
            // full position.
            switch (Progress.shop.collBoxes)
            {
                case 0:
                    break;
                case 1:
                    {
                        for (int i = 0; i < boxes.Count; i++)
                        {
                            boxes[i].SetActive(true);
                        }
                    }
                    break;
                case 2:
                    {
                        boxes[0].SetActive(false);
                        boxes[1].SetActive(true);
                        boxes[2].SetActive(true);
                        if (contact)
                        {
                            Audio.Play("bns_health_pickup_sn");
                            RaceLogic.instance.CollectTicket(Mathf.RoundToInt(transform.position.x), transform.position);
                        }
                    }
                    break;
                case 3:
                    {
                        boxes[0].SetActive(false);
                        boxes[1].SetActive(true);
                        boxes[2].SetActive(true);
                    }
                    break;
                case 4:
                    {
                        boxes[0].SetActive(false);
                        boxes[1].SetActive(false);
                        boxes[2].SetActive(true);
                        if (contact)
                        {
                            Audio.Play("bns_health_pickup_sn");
                            RaceLogic.instance.CollectTicket(Mathf.RoundToInt(transform.position.x), transform.position);
                        }
                    }
                    break;
                case 5:
                    {
                        boxes[0].SetActive(false);
                        boxes[1].SetActive(false);
                        boxes[2].SetActive(true);
                    }
                    break;
                case 6:
                    {
                        if (contact)
                        {
                            Audio.Play("bns_health_pickup_sn");
                            RaceLogic.instance.CollectTicket(Mathf.RoundToInt(transform.position.x), transform.position);
                        }
                        for (int i = 0; i < boxes.Count; i++)
                        {
                            boxes[i].SetActive(false);
                        }
                    }
                    break;
                case 7:
                    {
                        for (int i = 0; i < boxes.Count; i++)
                        {
                            boxes[i].SetActive(false);
                        }
                    }
                    break;
            }
        }
        else
        {
            // Other points count up: no markers at 0 to 2, the last one at 3 and 4, the last two
            // at 5 and 6, and all at 7.
            switch (Progress.shop.collBoxes)
            {
                case 0:
                    {
                        for (int i = 0; i < boxes.Count; i++)
                        {
                            boxes[i].SetActive(false);
                        }
                    }
                    break;
                case 1:
                    {
                        for (int i = 0; i < boxes.Count; i++)
                        {
                            boxes[i].SetActive(false);
                        }
                    }
                    break;
                case 2:
                    {
                        for (int i = 0; i < boxes.Count; i++)
                        {
                            boxes[i].SetActive(false);
                        }
                    }
                    break;
                case 3:
                    {
                        boxes[0].SetActive(false);
                        boxes[1].SetActive(false);
                        boxes[2].SetActive(true);
                    }
                    break;
                case 4:
                    {
                        boxes[0].SetActive(false);
                        boxes[1].SetActive(false);
                        boxes[2].SetActive(true);
                    }
                    break;
                case 5:
                    {
                        boxes[0].SetActive(false);
                        boxes[1].SetActive(true);
                        boxes[2].SetActive(true);
                    }
                    break;
                case 6:
                    {
                        boxes[0].SetActive(false);
                        boxes[1].SetActive(true);
                        boxes[2].SetActive(true);
                    }
                    break;
                case 7:
                    {
                        for (int i = 0; i < boxes.Count; i++)
                        {
                            boxes[i].SetActive(true);
                        }
                    }
                    break;
            }
        }
      
    }
}
