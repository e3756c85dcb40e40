/*
 * Handles distance-based level of detail for one object. Beyond an end distance it hides all of
 * the object's renderers. Between a start and an end distance, while the object is on screen, it
 * fades material alpha, shrinks the transform toward zero, or both. Start takes the distances and
 * the fade and scale switches from GameManager.Instance when one exists. Each frame UpdateLod
 * compares the squared camera distance with squared thresholds, and once the object is back inside
 * the start distance it restores alpha 1 and a unit scale.
 */
using UnityEngine;

namespace GalraTix
{
	[AddComponentMenu("GalraTix/Engine/FadeLod")]
	public class FadeLod : MonoBehaviour
	{
		public float LodDistStart = -1f;
		public float LodDistEnd = -1f;

    private bool enableFade = true;
    /// <summary>
    /// visible, fade and scaled remember what was last applied, so renderers are toggled and alpha
    /// or scale reset only when the state changes rather than every frame.
    /// </summary>
    private bool visible = true;
    private bool fade = false;
    private bool scaleFade = true;
    private bool scaled = false;
    private Renderer[] render_list;

		void Start()
		{
      if (GameManager.Instance != null) {
          enableFade = GameManager.Instance.ObjectsLodEnableFade;
          scaleFade = GameManager.Instance.ObjectsLodEnableScale;
      }

			// Only non-positive inspector values are replaced; a positive distance set on this
			// object overrides the manager's value.
			if( LodDistStart <= 0.0f && GameManager.Instance != null ) {
				LodDistStart = GameManager.Instance.ObjectsLodStart;
			}
				
			if( LodDistEnd <= 0.0f && GameManager.Instance != null ) {
				LodDistEnd = GameManager.Instance.ObjectsLodEnd;
			}

			if( LodDistStart <= 0.0f || LodDistEnd <= 0.0f )
			  Debug.LogError("ERROR LOD DIST START OR END IS INVALID!");

      visible = true;
      // GetComponentsInChildren also returns renderers on this object itself; the GetComponents
      // fallback runs only when that call finds none.
      render_list = gameObject.GetComponentsInChildren<Renderer>();
			if(render_list == null || render_list.Length == 0) {
				render_list = gameObject.GetComponents<Renderer>();
			}
		}

		void Update()
		{
			UpdateLod();
		}

		private void SetVisible(bool visible){
      for(int i=0; i<render_list.Length; ++i) {
        render_list[i].enabled = visible;
      }
		}

		void SetAlphaValue(float value){
      for (int i = 0; i < render_list.Length; ++i) {
        if (render_list[i].material && render_list[i].material.HasProperty("_Color")) {
          Color color = render_list[i].material.color;
          color.a = value;
          render_list[i].material.color = color;
        }
      }
		}

		bool IsInScreen(){
		  // Tests only the screen x and y of the object's pivot against the pixel bounds of the
		  // screen.
		  Vector3 vecScreenPos = Camera.main.WorldToScreenPoint(gameObject.transform.position);
		  if (vecScreenPos.x > 0.0f && vecScreenPos.x < Screen.width && vecScreenPos.y > 0.0f && vecScreenPos.y < Screen.height)
				return true;

			return false;
		}

		void UpdateLod(){
			// Comparing squared lengths avoids a square root; with start 25 and end 50 the
			// thresholds are 625 and 2500.
			Vector3 direction = Camera.main.transform.position - transform.position;
			float distSqr = direction.sqrMagnitude;
			float endSqrDist = (LodDistEnd * LodDistEnd);
			float startSqrDist = LodDistStart * LodDistStart;


      if(distSqr > endSqrDist) {
				if(visible) {
					SetVisible(false);
					visible = false;
				}
			}else{
        if(!visible){
					SetVisible(true);
          visible = true;
        }
				
				if(distSqr > startSqrDist){
					// Off-screen objects inside the fade band keep whatever alpha and scale they
					// last had.
					if(IsInScreen()){
            if (enableFade) {
              fade = true;
              // With start 25 and end 50 at distance 40: (1600-625)/(2500-625) = 0.52, clamped
              // 1-0.52 = 0.48, so alpha = 0.48.
              float fadeval = (distSqr - startSqrDist) / (endSqrDist - startSqrDist);
              fadeval = UtilsMath.ClampValue(1f - fadeval, 0f, 1f);
              SetAlphaValue(fadeval);
            }

            if (scaleFade) {
                scaled = true;
                float fadeval = (distSqr - startSqrDist) / (endSqrDist - startSqrDist);
                fadeval = UtilsMath.ClampValue(1f - fadeval, 0f, 1f);

                // Rewrites the scale only when the average axis scale is more than 0.025 away from
                // the target. At distance 40 the target is 0.48, so a current scale of 0.47 is
                // left alone.
                float setScale = (transform.localScale.x+transform.localScale.y+transform.localScale.z)/3.0f;
                if( Mathf.Abs(setScale - fadeval) > 0.025f ) {
                    transform.localScale = new Vector3(fadeval, fadeval, fadeval);
                }
            }
					}
				}else{

					if(fade){
						fade = false;
						SetAlphaValue(1f);
					}
	
					if(scaled) {
  					scaled = false;
            transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
					}
				}
			}
		}
	}
}
