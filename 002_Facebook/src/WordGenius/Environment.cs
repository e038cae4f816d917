/*
 * Reads configuration values from a single Environment asset loaded lazily from Resources. Among
 * the entries for the various EnvironmentType values, it uses those tagged with the asset's
 * current type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Syreza;

namespace WordGenius
{
	public class Environment : ScriptableObject 
	{
		[SerializeField] public EnvironmentType type;
		[SerializeField] public List<EnvironmentParameter> parameters;

		private static Environment _Instance;
		public static Environment Instance
		{
			get 
			{
				if (_Instance == null)
				{
				    // Loaded once and cached, so later calls reuse the same instance.
				    _Instance = (Environment) Resources.Load("Environment");
				}
				return _Instance;
			}
		}
		
		public static string GetParameterValue( string key ){
			Environment environment = Environment.Instance;
			
			foreach( EnvironmentParameter parameter in environment.parameters ){
				// The first entry matching both the current type and the key wins; null means no
				// entry matched.
				if( parameter.environment == environment.type
				   && parameter.key == key ){
					return parameter.value;
				}
			}
			
			return null;
		}

		public static EnvironmentType CurrentEnvironmentType 
		{
			get {return Instance.type;}
		}
	}
		

	[Serializable]
	public class EnvironmentParameter {
		[SerializeField] public EnvironmentType environment;
		[SerializeField] public string key;
		[SerializeField] public string value;
	}
}
