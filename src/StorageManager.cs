/*
 * Saves and loads single typed values under string keys through the ES2 library. Each load method
 * checks ES2.Exists first and returns a default when the key is absent, so an unsaved key never
 * reaches ES2.Load.
 */
using UnityEngine;

public class StorageManager : MonoBehaviour 
{
	
	// Use this for initialization
	void Awake() 
	{
		ES2Settings mySettings = new ES2Settings();
		mySettings.optimizeMode = ES2Settings.OptimizeMode.Fast;
		mySettings.encrypt = true;
		mySettings.encryptionPassword = "YOUR_ENCRYPTION_PASSWORD";
	
	}
	
	public long LoadLong( string _variable ) {
		if (ES2.Exists(_variable))
			return ES2.Load<long>(_variable);
		else
			return 0;
	}
	
	public void SaveLong( string _variable, long _value ) {
		ES2.Save(_value, _variable);
	}
	
	/// <summary>
	/// Every Has method checks only that the key exists, not its type, so HasFloat also returns
	/// true for a key saved with SaveInt.
	/// </summary>
	public bool HasFloat( string _variable ) {
		if (ES2.Exists(_variable))
			return true;
		else
			return false;		
	}
	
	public float LoadFloat( string _variable ) {
		if (ES2.Exists(_variable))
			return ES2.Load<float>(_variable);
		else
			return 0f;
	}
	
	public void SaveFloat( string _variable, float _value ) {
		ES2.Save(_value, _variable);
	}	
	
	public bool HasInt( string _variable ) {
		if (ES2.Exists(_variable))
			return true;
		else
			return false;		
	}
	
	/// <summary>
	/// A missing key gives 0, the same as a saved 0; call HasInt first when the two must be told
	/// apart.
	/// </summary>
	public int LoadInt( string _variable ) {
		if (ES2.Exists(_variable))
			return ES2.Load<int>(_variable);
		else
			return 0;
	}
	
	public void SaveInt( string _variable, int _value ) {
		ES2.Save(_value, _variable);
	}
	
	public bool HasBool( string _variable ) {
		if (ES2.Exists(_variable))
			return true;
		else
			return false;		
	}
	
	public bool LoadBool( string _variable ) {
		if (ES2.Exists(_variable))
			return ES2.Load<bool>(_variable);
		else
			return false;
	}
	
	public void SaveBool( string _variable, bool _value ) {
		ES2.Save(_value, _variable);
	}
	
	public bool HasVector3( string _variable ) {
		if (ES2.Exists(_variable))
			return true;
		else
			return false;		
	}
	
	/// <summary>
	/// A missing key gives Vector3.zero, which cannot be told apart from a saved zero vector
	/// without HasVector3.
	/// </summary>
	public Vector3 LoadVector3( string _variable ) {
		if (ES2.Exists(_variable))
			return ES2.Load<Vector3>(_variable);
		else
			return Vector3.zero;
	}
	
	public void SaveVector3( string _variable, Vector3 _value ) {
		ES2.Save(_value, _variable);
	}
}
