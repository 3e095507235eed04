/*
 * Calls OnHit on the TerrainItem component of any collider tagged TerrainItem that this body
 * collides with.
 */
using System;
using UnityEngine;

namespace RALSALIO{
    public class PlayerHit : MonoBehaviour
    {
        private void OnCollisionEnter(Collision other)
        {
            if (other.collider.tag.Equals("TerrainItem"))
            {
                other.collider.GetComponent<TerrainItem>().OnHit();
            }
        }
    }
}
