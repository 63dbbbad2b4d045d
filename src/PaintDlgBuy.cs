/*
 * Has empty Start and Update, so attaching it adds no behaviour.
 */
using UnityEngine;
using IceEngine.Patterns;

public class PaintDlgBuy : MonoBehaviour {

    void Start () {
    
    }

    void Update () {
    
    }
}
