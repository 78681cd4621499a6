/*
 * Static helpers for checking the current time against a date range, dividing by 255, angles
 * between vectors, rotating points, splitting a move over frames, reversing sibling order and
 * emptying lists.
 */
using UnityEngine;

namespace Drasavio
{
	public static class Mathematics
	{
		#region 汎用メソッド

		/// <summary>
		/// 日付範囲内かのチェック
		/// </summary>
		public static bool CheckDate(string date_from, string date_to)
		{
			bool _is_open = true;//戻り値用

			//日付系の比較
			System.DateTime _from_date = System.Convert.ToDateTime(date_from);
			System.DateTime _to_date   = System.Convert.ToDateTime(date_to);

			//現在の日付を比較
			System.DateTime _now_time = DataCommon.GetNowDateTime();

			// Both ends are inclusive; a now equal to date_from or date_to counts as inside the
			// range.
			if( _now_time.CompareTo(_from_date) < 0 || _now_time.CompareTo(_to_date) > 0)
			{
				_is_open = false;
			}

			return _is_open;
		}

		public static bool CheckDate(System.DateTime from, System.DateTime to)
		{
			bool _is_open = true;//戻り値用

			//現在の日付を比較
			System.DateTime _now_time = DataCommon.GetNowDateTime();
			
			if( _now_time.CompareTo(from) < 0 || _now_time.CompareTo(to) > 0)
			{
				_is_open = false;
			}
			
			return _is_open;
		}
		/// <summary>
		/// 10進数にもどす
		/// float
		/// </summary>
		public static float GetDecimal(float num)
		{
			float _num = 0.0f;
			// Divides by 255, so 255 gives 1.0 and 128 gives about 0.502.
			_num = num / 255.0f;

			return _num;
		}

		/// <summary>
		/// 値にもどす
		/// int
		/// </summary>
		public static float GetDecimal(int num)
		{
			float _num = 0.0f;
			_num = (float)num / 255.0f;
			
			return _num;
		}

		//角度を取得
		public static float GetAim(Vector2 v0, Vector2 v1)
		{
			float _cross = v0.x * v1.y - v1.x * v0.y;
			float _dot   = v0.x * v1.x + v0.y * v1.y;
			// Atan2 of cross and dot gives the signed angle from v0 to v1, counterclockwise
			// positive. Example: v0 (1,0), v1 (0,-1) gives cross -1 and dot 0, so -90 degrees,
			// returned as 270 after the shift into 0 to 360.
			float _theta = Mathf.Atan2(_cross, _dot);//角度
			
			_theta *= Mathf.Rad2Deg;
			
			if (_theta < 0) _theta += 360;
			
			return _theta;
		}

		public static float GetNearAngle(float begin, float to)
		{
			float _res_ang = 180+to;
			// Example: begin 10, to 30 returns 20; begin 300, to 30 exceeds 210, so it returns
			// 360+30-300 = 90.
			if(begin > _res_ang)
			{
				_res_ang = 360+to - begin;
			}
			else
			{
				_res_ang = to - begin;
			}
			return _res_ang;
		}

		//回転行列セット
		public static Vector2 GetRoatationPosition(Vector2 pos, float angle)
		{
			Vector2 _res = new Vector2();

			//回転行列
			_res.x = pos.x * Mathf.Cos(angle * Mathf.Deg2Rad) + pos.y * Mathf.Sin(angle * Mathf.Deg2Rad);
			_res.y = -(pos.x * Mathf.Sin(angle * Mathf.Deg2Rad)) + pos.y * Mathf.Cos(angle * Mathf.Deg2Rad);

			return _res;
		}
		public static Vector3 GetRoatationPosition(Vector3 pos, float angle)
		{
			// The result's z starts at zero and is never set, whatever pos.z is.
			Vector3 _res = Vector3.zero;
			
			//回転行列
			_res.x = pos.x * Mathf.Cos(angle * Mathf.Deg2Rad) + pos.y * Mathf.Sin(angle * Mathf.Deg2Rad);
			_res.y = -(pos.x * Mathf.Sin(angle * Mathf.Deg2Rad)) + pos.y * Mathf.Cos(angle * Mathf.Deg2Rad);
			
			return _res;
		}

		/// <summary>
		/// 移動差分量を取得
		/// </summary>
		public static Vector3 GetAddVec3(Vector3 begin, Vector3 end, float frame)
		{
			//フレームを取得
			Vector3 _res = end - begin;
			
			float _f = frame;
			// A fractional frame count is scaled by ten before dividing, so frame 0.5 divides the
			// move by 5 and frame 4 divides it by 4.
			if( _f < 1 ) _f *= 10;
			
			_res.x = _res.x / _f;
			_res.y = _res.y / _f;
			_res.z = _res.z / _f;
			
			return _res;
		}

		/// <summary>
		/// オブジェクト配列を逆配置にする
		/// index外から反転
		/// </summary>
		public static void ArrayIndexasInvers (GameObject[] obj_array)
		{
			//位置を逆に
			int _length = obj_array.Length;
			for (int i = _length - 1; i >= 0; i--)
			{
				// Element i gets sibling index length-1-i, so the last element in the array ends
				// up first under its parent.
				obj_array [i].transform.SetSiblingIndex (_length - 1 - i);
			}
		}
		#endregion

		#region ListT解放用
		/// <summary>
		/// リストを解放する
		/// </summary>
		public static void ReleaseList<T>(System.Collections.Generic.List<T> list)
		{
			// A null list is ignored; otherwise items are removed from the front until the list is
			// empty.
			if(list == null)return;
			
			//リストの中身をリリース
			if (list.Count > 0)
			{
				while (list.Count > 0)
				{
					list.Remove(list[0]);
				}
				
				list.Clear();
			}
		}
		#endregion
	}
}
