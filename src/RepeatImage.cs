/*
 * Tiles the sprite along the world z axis by creating child copies spaced by the sprite's unscaled
 * depth, then hides the original renderer.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class RepeatImage : MonoBehaviour {
 
    SpriteRenderer sprite;
    void Awake( )
    {
       // Use this for initialization
       sprite = GetComponent<SpriteRenderer>( );
       // Dividing bounds by local scale gives the unscaled size used as spacing.
       var spriteSize = new Vector3(sprite.bounds.size.x /transform.localScale.x, sprite.bounds.size.y/transform.localScale.y, sprite.bounds.size.z/transform.localScale.z);
 
       var baseChild = new GameObject();
       var render = baseChild.AddComponent<SpriteRenderer>();
       baseChild.transform.position = transform.position;
       baseChild.transform.rotation = transform.rotation;
       render.sprite = sprite.sprite;
 
       // The copy count is rounded bounds depth times 1000, e.g. depth 2 yields copies 1 to 1999,
       // plus baseChild at offset 0.
       for (var i = 1; i < Mathf.Round(sprite.bounds.size.z) * 1000; i++)
       {
           var child = GameObject.Instantiate(baseChild);
           child.transform.position = transform.position + new Vector3(0, 0, spriteSize.z) * i;
           child.transform.parent = transform;
       }
 
       baseChild.transform.parent = transform;
       sprite.enabled = false;
    }
}
