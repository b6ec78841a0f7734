/*
 * Sprite holder: the rail list is indexed by rail id, the train list by ImageId.
 */
using System.Collections.Generic;
using UnityEngine;

public class Resourced : MonoBehaviour
{
    public List<Sprite> train;
    public List<Sprite> rail;
    public Sprite chosen;
    public Sprite none;
    public Sprite nonetile;
}
