using System;
//----------------------------------------------
// Общий загрузчик префабов.
//----------------------------------------------
public static class PrefabLoader
{
	// Буквы алфавита
	const string _LETTER_FOLDER_NAME = "Letters";
	/// <summary>
	/// Plain letters come from Letters/Plain/&lt;lang&gt;/&lt;index&gt;, or from
	/// Letters/Plain/uni/&lt;name&gt; when a shared prefab exists for the letter.
	/// </summary>
	const string _PLAIN_LETTER_FOLDER_NAME = "Plain";
	const string _CONTOUR_LETTER_FOLDER_NAME = "Contours";
	const string _UNI_LETTER_FOLDER_NAME = "uni";

	public static UnityEngine.GameObject LoadPlainLetterPrefab( int letterIndex, UnityEngine.Transform poolTr = null )
	{
		// Попытаемся найти префаб в пуле объектов
		string letterName = Alphabets.GetLetterName( letterIndex );
		// A pooled copy is matched by letter name. It is returned as is, so the caller gets the
		// same instance each time.
		if( poolTr != null )
		{
			UnityEngine.Transform foundInPoolTr = poolTr.Find( letterName );
			if( foundInPoolTr != null )
				return foundInPoolTr.gameObject;
		}

		// Префаба в пуле не нашлось. Загрузим заново и создадим.
		string letterPath = _LETTER_FOLDER_NAME + "/" + _PLAIN_LETTER_FOLDER_NAME + "/";
		// A non-empty universal name takes priority over the per-language folder.
		string universalPrefab = Alphabets.TryToGetUniversalLetter( letterIndex );
		if( String.IsNullOrEmpty( universalPrefab ) )
			letterPath += AppStateProxy.CurrentLangStr + "/" + letterIndex.ToString();
		else 
			letterPath += _UNI_LETTER_FOLDER_NAME + "/" + universalPrefab;
		
		UnityEngine.Debug.Log( "letterPath = " + letterPath );
		UnityEngine.GameObject resultGO = UnityEngine.Resources.Load<UnityEngine.GameObject>( letterPath );
		if( resultGO != null )
		{
			// Resources.Load only returns the asset, so it has to be instantiated. Renaming and
			// parenting happen only when a pool is given, so the next call can find this copy with
			// poolTr.Find.
			resultGO = UnityEngine.MonoBehaviour.Instantiate( resultGO );
			if( resultGO != null && poolTr != null )
			{
				resultGO.name = letterName;
				resultGO.transform.parent = poolTr;
			}
		}
		
		// Returns null when no prefab exists at the path.
		return resultGO;
	}

	/// <summary>
	/// Returns the loaded asset itself, not an instance, so callers must instantiate it.
	/// </summary>
	public static UnityEngine.GameObject LoadContourLetterPrefab( int letterIndex )
	{
		string letterPath = _LETTER_FOLDER_NAME + "/"+ _CONTOUR_LETTER_FOLDER_NAME +"/";
		UnityEngine.GameObject resultGO = UnityEngine.Resources.Load<UnityEngine.GameObject>( letterPath + AppStateProxy.CurrentLangStr + "/" + letterIndex.ToString() );
		if( resultGO != null )
			return resultGO;

		// Нам не удалось загрузить префаб для этого языка. Может быть есть персидский / арабский вариант
		// для этой буквы. Попытаемся найти тогда универсальный префаб, подходящий для обоих арабского и
		// персидского языков.
		letterPath = letterPath + _UNI_LETTER_FOLDER_NAME + "/" + Alphabets.TryToGetUniversalLetter( letterIndex );
		// Still null if neither the language-specific contour nor the universal one exists.
		resultGO = UnityEngine.Resources.Load<UnityEngine.GameObject>( letterPath );
		return resultGO;
	}

	/// <summary>
	/// Only looks in the pool and never loads from Resources. It returns null when there is no pool
	/// or no match.
	/// </summary>
	public static UnityEngine.GameObject LoadPers( int letterIndex, UnityEngine.Transform poolTr = null )
	{
		// Попытаемся найти префаб в пуле объектов
		string persName = Alphabets.GetPersPrefabName( letterIndex );
		if( poolTr != null )
		{
			UnityEngine.Transform foundInPoolTr = poolTr.Find( persName );
			if( foundInPoolTr != null )
				return foundInPoolTr.gameObject;
		}
		return null;
	}
}
