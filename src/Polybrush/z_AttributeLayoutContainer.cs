using System;
using UnityEngine;

namespace Polybrush
{
	///	<summary>
	///	An asset type for storing vertex attributes in each sub-mesh.  This allows artists to tint each individual submesh with different colors, achieveing a visual variety through the same base color mesh.
	///	</summary>
	[System.Serializable]
	public class z_AttributeLayoutContainer : ScriptableObject, IEquatable<z_AttributeLayoutContainer>
	{

		/// <summary>
		/// \brief The shader that this container is bound to.
		/// </summary>
		public Shader shader;

		/// <summary>
		/// \brief A collection of AttributeLayouts.  One per submesh in the mesh that this container is binding to.
		/// </summary>
		public z_AttributeLayout[] attributes;

		public static z_AttributeLayoutContainer Create(Shader shader, z_AttributeLayout[] attributes)
		{
			z_AttributeLayoutContainer vc = ScriptableObject.CreateInstance<z_AttributeLayoutContainer>();
			vc.shader 		= shader;
			vc.attributes 	= attributes;
			return vc;
		}
		
		public bool Equals(z_AttributeLayoutContainer other)
		{
			if(this.shader != other.shader)
				return false;

			int len1 = this.attributes == null ? 0 : this.attributes.Length;
			int len2 = other.attributes == null ? 0 : other.attributes.Length;

			if( len1 != len2 )
				return false;

			for(int i = 0; i < len1; i++)
				if( !this.attributes[i].Equals( other.attributes[i] ) )
					return false;

			return true;
		}

	}// class z_AttributeLayoutContainer

}// namespace polybrush
