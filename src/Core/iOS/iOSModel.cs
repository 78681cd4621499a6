/*
 * Maps iOS hardware identifier strings to an enum of device models through a fixed table; several
 * identifiers can share one model, and the table is also exposed as a List built on first access.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Core.iOS
{
	/// <summary>
	/// One table row pairing an identifier string with its model; both fields are public and
	/// mutable, so changes made through the list reach the shared row objects.
	/// </summary>
	public class iOSModelData
	{
		public string							Identifier;
		public iOSModel.eIosModelType			ModelType;
		
		public iOSModelData(string Identifier,iOSModel.eIosModelType ModelType)
		{
			this.Identifier = Identifier;
			this.ModelType  = ModelType;
		}	
	}
	
	// iOSModelクラス
	public static class iOSModel
	{
		// iOSの機種
		public enum eIosModelType
		{
			/// <summary>
			/// Members take their numbers from declaration order, starting at 0 here, so inserting
			/// a member shifts every later value; no table row maps to OtherModel.
			/// </summary>
			iPhone,
			iPhone_3G,
			iPhone_3GS,
			iPhone_4,
			iPhone_4s,
			iPhone_5,
			iPhone_5c,
			iPhone_5s,
			iPhone_6_Plus,
			iPhone_6,
			iPod_touch,
			iPod_touch_2G,
			iPod_touch_3G,
			iPod_touch_4G,
			iPod_touch_5G,
			/// <summary>
			/// In the table below, the number before the comma does not pick the model on its own:
			/// iPad2,5 to iPad2,7 map to iPad_mini_1G and iPad3,4 to iPad3,6 map to iPad4, so a
			/// lookup has to compare the whole identifier.
			/// </summary>
			iPad,
			iPad2,
			iPad3,
			iPad4,
			iPad_Air,
			iPad_Air2,
			iPad_mini_1G,
			iPad_mini_2,
			iPad_mini_3,
			OtherModel			// 未定義
		}

		// モデルの識別情報
		static private iOSModelData[] m_ModelData = 
		{
		 new iOSModelData ("iPhone1,1",       eIosModelType.iPhone),
		 new iOSModelData ("iPhone1,2",       eIosModelType.iPhone_3G),
		 new iOSModelData ("iPhone2,1",       eIosModelType.iPhone_3GS),
		 new iOSModelData ("iPhone3,1",       eIosModelType.iPhone_4),
		 new iOSModelData ("iPhone3,2",       eIosModelType.iPhone_4),
		 new iOSModelData ("iPhone3,3",       eIosModelType.iPhone_4),
		 new iOSModelData ("iPhone4,1",       eIosModelType.iPhone_4s),
		 new iOSModelData ("iPhone5,1",       eIosModelType.iPhone_5),
		 new iOSModelData ("iPhone5,2",       eIosModelType.iPhone_5),
		 new iOSModelData ("iPhone5,3",       eIosModelType.iPhone_5c),
		 new iOSModelData ("iPhone5,4",       eIosModelType.iPhone_5c),
		 new iOSModelData ("iPhone6,1",       eIosModelType.iPhone_5s),
		 new iOSModelData ("iPhone6,2",       eIosModelType.iPhone_5s),
		 new iOSModelData ("iPhone7,1",       eIosModelType.iPhone_6_Plus),
		 new iOSModelData ("iPhone7,2",       eIosModelType.iPhone_6),
		 new iOSModelData ("iPod1,1",         eIosModelType.iPod_touch),
		 new iOSModelData ("iPod2,1",         eIosModelType.iPod_touch_2G),
		 new iOSModelData ("iPod3,1",         eIosModelType.iPod_touch_3G),
		 new iOSModelData ("iPod4,1",         eIosModelType.iPod_touch_4G),
		 new iOSModelData ("iPod5,1",         eIosModelType.iPod_touch_5G),
		 new iOSModelData ("iPad1,1",         eIosModelType.iPad),
		 new iOSModelData ("iPad2,1",         eIosModelType.iPad2),
		 new iOSModelData ("iPad2,2",         eIosModelType.iPad2),
		 new iOSModelData ("iPad2,3",         eIosModelType.iPad2),
		 new iOSModelData ("iPad2,4",         eIosModelType.iPad2),
		 new iOSModelData ("iPad3,1",         eIosModelType.iPad3),
		 new iOSModelData ("iPad3,2",         eIosModelType.iPad3),
		 new iOSModelData ("iPad3,3",         eIosModelType.iPad3),
		 new iOSModelData ("iPad3,4",         eIosModelType.iPad4),
		 new iOSModelData ("iPad3,5",         eIosModelType.iPad4),
		 new iOSModelData ("iPad3,6",         eIosModelType.iPad4),
		 new iOSModelData ("iPad4,1",         eIosModelType.iPad_Air),
		 new iOSModelData ("iPad4,2",         eIosModelType.iPad_Air),
		 new iOSModelData ("iPad4,3",         eIosModelType.iPad_Air),
		 new iOSModelData ("iPad5,3",         eIosModelType.iPad_Air2),
		 new iOSModelData ("iPad5,4",         eIosModelType.iPad_Air2),
		 new iOSModelData ("iPad2,5",         eIosModelType.iPad_mini_1G),
		 new iOSModelData ("iPad2,6",         eIosModelType.iPad_mini_1G),
		 new iOSModelData ("iPad2,7",         eIosModelType.iPad_mini_1G),
		 new iOSModelData ("iPad4,4",         eIosModelType.iPad_mini_2),
		 new iOSModelData ("iPad4,5",         eIosModelType.iPad_mini_2),
		 new iOSModelData ("iPad4,6",         eIosModelType.iPad_mini_2),
		 new iOSModelData ("iPad4,7",         eIosModelType.iPad_mini_3),
		 new iOSModelData ("iPad4,8",         eIosModelType.iPad_mini_3),
		 new iOSModelData ("iPad4,9",         eIosModelType.iPad_mini_3),
		};
		
		/// <summary>
		/// Stays null until ModelData is first read; this class never changes the table array
		/// itself.
		/// </summary>
		static List<iOSModelData> mMdelDatas = null;

		/// <summary>
		/// Private static property, so only iOSModel code can read the list.
		/// </summary>
		static List<iOSModelData> ModelData{
			get{
				// Builds the list once from the array, copying the row references in table order;
				// later reads return the same list, so any edits to it persist for the rest of the
				// run.
				if( mMdelDatas == null ) {
					mMdelDatas = new List<iOSModelData>(m_ModelData);
				}
				return mMdelDatas;
			}
		}
		
		// デバイスを取得
		public static eIosModelType GetDeviceType()
		{
			return eIosModelType.OtherModel;
		}
	}
}
