/*
 * Inspector-editable settings for cross-promotion prefabs: how one is scaled and kept on screen,
 * and how touches on it behave, including whether it overrides the parental gate. FullInspector
 * shows targetSize and maxScale only while scaleToGivenSize is on, and enableParentalGate only
 * while overwriteParentalGateBehaviour is on.
 */
using UnityEngine;

namespace RENNOVIA.Services.CrossPromotion
{
	[System.Serializable]
	public class PromoPrefabScalingSettings
	{
		[FullInspector.ShowInInspector]
		[FullInspector.InspectorTooltip("Как использовать targetScale - как локальный скейл, или как глобальный.")]		
		public bool targetScaleIsLocal;
		[FullInspector.ShowInInspector]
		[FullInspector.InspectorTooltip("Фиксированный скейл префаба. Используется, если не нужно (или не удалось) поместить префаб в область.")]		
		public Vector3 targetScale = Vector3.one;
		
		[FullInspector.ShowInInspector]
		[FullInspector.InspectorTooltip("Вписывать ли префаб в заданную область.")]		
		public bool scaleToGivenSize = true;
		[FullInspector.InspectorTooltip("Размер прямоугольника, в который вписывается префаб.")]		
		[FullInspector.InspectorShowIf ("scaleToGivenSize")]
		public Vector3 targetSize = new Vector3(2048,1536,10);
		[FullInspector.InspectorTooltip("Ограничение на увеличение префаба.")]		
		[FullInspector.InspectorShowIf ("scaleToGivenSize")]
		public Vector3 maxScale = new Vector3(10,10,10);

		[FullInspector.ShowInInspector]
		[FullInspector.InspectorTooltip("Уменьшать ли масштаб префаба, если его размер превышает размер экрана.")]		
		public bool limitToScreenSize = true;

		[FullInspector.ShowInInspector]
		[FullInspector.InspectorTooltip("Сдвигать ли префаб, если его границы выходят за пределы экрана.")]		
		public bool avoidGoingOffScreen = true;
		
		/// <summary>
		/// Copies all seven fields from set, which must not be null; Vector3 is a struct, so the
		/// copy shares no vectors with set. As the only declared constructor, it leaves the class
		/// without a parameterless one.
		/// </summary>
		public PromoPrefabScalingSettings(PromoPrefabScalingSettings set)
		{
			targetScale				= set.targetScale;
			targetScaleIsLocal		= set.targetScaleIsLocal;
			scaleToGivenSize		= set.scaleToGivenSize;
			targetSize				= set.targetSize;
			maxScale				= set.maxScale;
			limitToScreenSize		= set.limitToScreenSize;
			avoidGoingOffScreen		= set.avoidGoingOffScreen;
		}
	}

	[System.Serializable]
	public class PromoPrefabTouchSettings
	{
		[FullInspector.ShowInInspector]
		[FullInspector.InspectorComment(FullInspector.CommentType.None, "Задать свои настройки включения парентал гейта.")]
		public bool overwriteParentalGateBehaviour;

		[FullInspector.ShowInInspector]
		[FullInspector.InspectorComment(FullInspector.CommentType.None, "Параметры эффекта нажатия на кнопку.")]
		[FullInspector.InspectorMargin(20)]
		public TouchEffectParameters touchEffect;
		[FullInspector.InspectorComment(FullInspector.CommentType.None, "Включить парентал гейт.")]
		[FullInspector.InspectorShowIf("overwriteParentalGateBehaviour")]		
		public bool enableParentalGate = true;
	}
}
