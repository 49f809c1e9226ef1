/*
 * Fires hitscan shots at most once per fireDelay. Each Fire spawns a copy of the line prefab and
 * raycasts forward up to projectileRange. It draws the line to the hit point or to the range
 * limit, plays any RaycastProjectile detonation, and sends ApplyDamage up the hit object's
 * hierarchy.
 */
using UnityEngine;
 
public class LaserGun : MonoBehaviour
{
    public LineRenderer line; 
   	private float lastShot;
	public int projectileRange = 50;
	public float fireDelay = 1.0f;
	public int damage = 10;
	
	//-------------------------------
	// Start
    void Start()
    {
		// Starting at minus fireDelay lets the first Fire succeed as soon as Time.time is above
		// zero.
		lastShot = -fireDelay;
    }
	//-------------------------------
	
	//-------------------------------
	// Update
    void Update()
    {
    }
	//-------------------------------
 
 	//-------------------------------
 	// Fire (Public)
    public void Fire()
    {
        if (Time.time > fireDelay + lastShot)
        {
            LineRenderer lr = Instantiate(line, transform.position, transform.rotation) as LineRenderer;
            Ray ray = new Ray(transform.position, transform.forward);
         
            lr.SetPosition(0, ray.origin);
            
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, projectileRange))
            {
            	lr.SetPosition(1, hit.point);
                
				RaycastProjectile currentProjectile = lr.GetComponent<RaycastProjectile>();
				
				if( null != currentProjectile )
				{
					// Detonate "Animation", not the point itself
					currentProjectile.Detonate(hit.point, Quaternion.FromToRotation(Vector3.up, hit.normal));
				}
				
                // DontRequireReceiver means hits on objects without an ApplyDamage method raise no
                // error.
                hit.collider.SendMessageUpwards("ApplyDamage", damage, SendMessageOptions.DontRequireReceiver);
            }
            else
                lr.SetPosition(1, ray.GetPoint(projectileRange));
            
            lastShot = Time.time;
        }
    }
    //-------------------------------
}
