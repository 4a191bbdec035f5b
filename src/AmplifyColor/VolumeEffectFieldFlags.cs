/*
 * Holds one field's name and full type name plus a blend flag, filled either from reflection
 * metadata with the flag left false or from an existing effect field with the flag set true.
 */
using UnityEngine;
using System;
using System.Reflection;

namespace AmplifyColor
{
	[Serializable]
	public class VolumeEffectFieldFlags
	{
		public string fieldName;
		public string fieldType;
		public bool blendFlag;

		public VolumeEffectFieldFlags( FieldInfo pi )
		{
			fieldName = pi.Name;
			fieldType = pi.FieldType.FullName;
		}

		public VolumeEffectFieldFlags( VolumeEffectField field )
		{
			fieldName = field.fieldName;
			fieldType = field.fieldType;
			blendFlag = true;
		}
	}
}
