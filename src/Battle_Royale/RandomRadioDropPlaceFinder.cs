/*
 * Picks a landing point for a crate. Children of fixedRandoms inside the zone
 * (Boot.Stager.IsInZone) come first, one chosen at random. Otherwise up to 150 random points
 * around center are tried, and each point passes only if five downward Ground rays all hit: from
 * this object, moved to the point, and from the four corner markers. If every try fails, any child
 * of fixedRandoms is returned, whether or not it is in the zone.
 */
using System.Linq;
using UnityEngine;

namespace Battle_Royale
{
    public class RandomRadioDropPlaceFinder : BaseObj
	{
        [SerializeField] private Transform leftTop, rightTop, leftBottom, rightBottom, fixedRandoms;

        public Vector3 FindFreePlaceByCircle(float radius, Vector2 center)
        {
            // The 2D center maps x to world x and y to world z, with the height taken from this
            // object.
            Vector3 position = new Vector3(center.x, transform.position.y, center.y);

            Vector3 result = Vector3.zero;

            // GetComponentsInChildren also returns fixedRandoms' own transform, so the parent's
            // position is a candidate too.
            var randoms = fixedRandoms.GetComponentsInChildren<Transform>();
            var noOrphans = randoms.Where(p => Boot.Stager.IsInZone(p.position)).ToArray();
            if(noOrphans.Length > 0)
            {
                return noOrphans[Random.Range(0, noOrphans.Length)].position;
            }

            int n;
            for (n = 0; n < 150; n++)
            {
                // The direction is not normalized, so the points fill a square. An offset of
                // (1,0,1) at full radius lands about 1.41 times the radius away on the diagonal.
                Vector3 randomDir = new Vector3(Random.Range(-1f, 1f), 0f, Random.Range(-1f, 1f));

                result = position + randomDir * Random.Range(0f, radius);
                                
                if (IsRightPlace(result))
                {
                    return result;
                }
            }

            var randomPlace = randoms[UnityEngine.Random.Range(0, randoms.Length)].position;
            return randomPlace;
        }

        private bool IsRightPlace(Vector3 position)
        {
            // This moves the finder object itself, and it stays at the last tested point after the
            // method returns.
            transform.position = new Vector3(position.x, transform.position.y, position.z);

            RaycastHit hit, hit2, hit3, hit4, hit5;

            // Each ray reaches 100 units down and hits only the Ground layer. A miss leaves that
            // hit's collider null, and the point is rejected.
            Physics.Raycast(leftTop.position, Vector3.down, out hit, 100f, 1 << LayerMask.NameToLayer("Ground"));
            Physics.Raycast(rightTop.position, Vector3.down, out hit2, 100f, 1 << LayerMask.NameToLayer("Ground"));
            Physics.Raycast(leftBottom.position, Vector3.down, out hit3, 100f, 1 << LayerMask.NameToLayer("Ground"));
            Physics.Raycast(rightBottom.position, Vector3.down, out hit4, 100f, 1 << LayerMask.NameToLayer("Ground"));
            Physics.Raycast(transform.position, Vector3.down, out hit5, 100f, 1 << LayerMask.NameToLayer("Ground"));

            if(hit.collider==null)
            {
                return false;
            }
            if (hit2.collider == null)
            {
                return false;
            }
            if (hit3.collider == null)
            {
                return false;
            }
            if (hit4.collider == null)
            {
                return false;
            }
            if (hit5.collider == null)
            {
                return false;
            }

            return true;
        }
    }
}
