/*
 * Sends an NGUI panel's clip rectangle, projected by the panel's anchor camera, to every material
 * on child renderers as the "_Clip" vector for shaders that read it. Start gathers the renderers
 * and their material instances and applies the clip once; Update applies it again every frame, so
 * panel moves and scrolling follow.
 */
using UnityEngine;

using System.Collections.Generic;



namespace CALNORIX

{
	public class UIEffectClip : MonoBehaviour

	{
		 
		public UIPanel panel;

		private Transform m_panel_transform;

		private Camera m_cam;
		public List<Renderer> renderers;

		public List<Material> mats;



		// Use this for initialization
		void Start()
		 
		{
			m_panel_transform = panel.transform;

			// The panel must have an anchor camera; without one, exeClip does nothing.
			m_cam = panel.anchorCamera;

			renderers = new List<Renderer> ();
			// Includes renderers on inactive children.
			Renderer[] rds = this.GetComponentsInChildren<Renderer> (true);
			renderers.AddRange (rds);



			mats = new List<Material>();


			for(int i= 0; i!=rds.Length; i++)

			{
				// Renderer.materials returns the renderer's own material instances, so setting
				// _Clip here does not change shared materials.
				mats.AddRange (rds [i].materials);
			}
			



			exeClip();

		}



		void exeClip()

		{
			if (m_panel_transform && m_cam && renderers.Count > 0) 
			{
				// finalClipRegion holds the centre in x,y and the size in z,w; the corners are the
				// centre plus or minus half the size: (0, 0, 400, 300) gives (-200, -150) to (200,
				// 150).
				Vector4 clipRegion = panel.finalClipRegion;
				Vector3 clipWorldBegin = new Vector3 (clipRegion.x - clipRegion.z * 0.5f, clipRegion.y - clipRegion.w * 0.5f, 0);
				Vector3 clipWorldEnd = new Vector3 (clipRegion.x + clipRegion.z * 0.5f, clipRegion.y + clipRegion.w * 0.5f, 0);
				clipWorldBegin = m_panel_transform.TransformPoint (clipWorldBegin);
				clipWorldEnd = m_panel_transform.TransformPoint (clipWorldEnd);

				// Projection times view; MultiplyPoint3x4 applies it without a perspective divide.
				Matrix4x4 tform = m_cam.projectionMatrix * m_cam.worldToCameraMatrix;
				clipWorldBegin = tform.MultiplyPoint3x4 (clipWorldBegin);
				clipWorldEnd = tform.MultiplyPoint3x4 (clipWorldEnd);

				// Packed as min x, min y, max x, max y in projected coordinates.
				Vector4 _Clip = new Vector4 (clipWorldBegin.x, clipWorldBegin.y, clipWorldEnd.x, clipWorldEnd.y);


				for (int i = 0; i != mats.Count; i++) {
					mats [i].SetVector ("_Clip", _Clip);
				}

			}
		}


		// Update is called once per frame
		void Update()
		 
		{
			 exeClip();
		}

	}

}
