// Stand-in for the Amplify Color package's VolumeEffectField: a field's name and type name.
namespace AmplifyColor {
	public class VolumeEffectField {
		public string fieldName;
		public string fieldType;
	}
}
