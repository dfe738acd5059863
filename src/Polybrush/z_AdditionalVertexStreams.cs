using UnityEngine;

/**
 *	\brief Example script for demonstrating the additional
 * vertex streams feature.
 *
 * Adopted from the Unity docs
 * http://docs.unity3d.com/Documentation/ScriptReference/MeshRenderer-additionalVertexStreams.html
 */
namespace Polybrush
{
	[ExecuteInEditMode]
	public class z_AdditionalVertexStreams : MonoBehaviour
	{
		public Mesh m_AdditionalVertexStreamMesh;

		private MeshRenderer _meshRenderer; // don't get the mesh renderer every time, cache it

		/**
		 *	\brief Returns the component `MeshRenderer` of this game object.
		 */
		private MeshRenderer meshRenderer
		{
			get
			{
				if(_meshRenderer == null)
					_meshRenderer = gameObject.GetComponent<MeshRenderer>();

				return _meshRenderer;
			}
		}

		void Start()
		{
			SetAdditionalVertexStreamsMesh(m_AdditionalVertexStreamMesh);
		}

		/**
		 *	\brief Sets the additional vertex stream mesh.
		 */
		public void SetAdditionalVertexStreamsMesh(Mesh mesh)
		{
			m_AdditionalVertexStreamMesh = mesh;
			meshRenderer.additionalVertexStreams = mesh;
		}
	}
}
