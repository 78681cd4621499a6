/*
 * Orders room objects for drawing by deriving a Z value from their footprints. setData copies each
 * ZSortObjData into a ZSortData, which computes the four corners of a diamond footprint. It sorts
 * the copies by Y, then swaps pairs whose facing edges show the wrong order. Finally it writes
 * each item's final index as its Z and returns new ZSortObjData objects in that order; the input
 * list itself is left unchanged.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Zソートを行う
/// </summary>
public class ZSort
{
	//----------------------------------------
	// Zソートデータ
	
	public class ZSortData
	{
		//コンストラクタ
		public ZSortData( int _ID, float _x, float _y, float _z,
					      int _width, int _height, float InteriorMgnification)
		{	
			ID     = _ID;
			posX   = _x;
			posY   = _y;
			posZ   = _z;
			width  = _width;
			height = _height;
			this.InteriorMgnification = InteriorMgnification;
			
			// 幅・高さの半分
			float half_w = width  / 2f / 100f;
			float half_h = height / 2f / 100f;
			
			half_w *= InteriorMgnification;
			half_h *= InteriorMgnification;
			
			// The x offsets are twice the y offsets; e.g. width 100, height 100 and magnification
			// 1 give half_w = half_h = 0.5 and corners (x, y-30), (x+60, y), (x, y+30), (x-60, y).
			pointX[0] = posX - (60 * half_h) + (60 * half_w);
			pointY[0] = posY - (30 * half_h) - (30 * half_w);
			pointX[1] = posX + (60 * half_h) + (60 * half_w);
			pointY[1] = posY + (30 * half_h) - (30 * half_w);
			pointX[2] = posX + (60 * half_h) - (60 * half_w);
			pointY[2] = posY + (30 * half_h) + (30 * half_w);
			pointX[3] = posX - (60 * half_h) - (60 * half_w);
			pointY[3] = posY - (30 * half_h) + (30 * half_w);
		}

		// ZSortObjData から引き継いだ物を詰める分
		public int   ID;	
		public float posX;
		public float posY;
		public float posZ;
		public int width;
		public int height;
		public float InteriorMgnification;
		
		// 頂点座標
		public float[] pointX = new float[4];
		public float[] pointY = new float[4];
	};
	
	//----------------------------------------------
	// Comparer実装
	
	// Z軸用
	public class myComparerZClass : IComparer
	{
		/// <summary>
		/// Orders ZSortObjData by posZ ascending, which matches the index-based Z that setData
		/// writes.
		/// </summary>
		public int Compare(object a, object b){
			return ((ZSortObjData)a).posZ.CompareTo(((ZSortObjData)b).posZ);
		}
	};
	
	// Y軸用
	public class myComparerYClass : IComparer
	{
		public int Compare(object a, object b){		
			return ((ZSort.ZSortData)(a)).posY.CompareTo(((ZSort.ZSortData)b).posY);
		}
	};

	//----------------------------------------------
	// ソート実装
	
	ArrayList data;	// ソート用
	ArrayList rcd;	// 返却用
	
	//コンストラクタ
	public ZSort()
	{
	}
	
	//Zソートをかける
	public ArrayList setData( ArrayList _data ){

		// 受け取ったデータをコピーする
		data = new ArrayList();
		for( int i = 0; i < _data.Count; i++ )
		{
			data.Add(new ZSortData( ((ZSortObjData)_data[i]).ID,
				((ZSortObjData)_data[i]).posX, ((ZSortObjData)_data[i]).posY, ((ZSortObjData)_data[i]).posZ,
				((ZSortObjData)_data[i]).width, ((ZSortObjData)_data[i]).height,((ZSortObjData)_data[i]).InteriorMgnification));
		}

		// Y軸ソート		
		IComparer myComparer = new myComparerYClass();
		// ArrayList.Sort is not stable, so items with equal Y may come out in any order before the
		// overlap pass.
		data.Sort(myComparer);

		// 重なり判定による並べ替え
		for( int i = 0; i < data.Count; i++ )
		{
			// Each item i is compared with itself and every later item j; when compare asks for a
			// swap, the two trade places and the new data[i] is checked against the remaining
			// items.
			for( int j = i; j < data.Count; j++ )
			{
				if( 0 < compare( data[i], data[j] ) )	// 入れ替え
				{
					object a = (object)data[i];
					data[i] = data[j];
					data[j] = a;
				}
			}
		}

		// 並んだ順番をZ値にする
		for( int i = 0; i < data.Count; i++ )
		{
			((ZSort.ZSortData)(data[i])).posZ = i;
		}

		// 返却用データを作る
		rcd = new ArrayList();
		for( int i = 0; i < data.Count; i++ )
		{
			rcd.Add(new ZSortObjData( ((ZSortData)data[i]).ID,
			    ((ZSortData)data[i]).posX, ((ZSortData)data[i]).posY,  ((ZSortData)data[i]).posZ,
			        ((ZSortData)data[i]).width, ((ZSortData)data[i]).height, ((ZSortData)data[i]).InteriorMgnification
			                        ));
		}
		
		return rcd;
	}
	
	// 矩形同士の前後関係を判定する
	// それぞれの向かい合った辺の位置関係で判定する
	private int compare( object a, object b )
	{
		// Pairs edge i of a (corner i to i+1) with the opposite edge of b (corner i+2 to i+3) and
		// writes each as y = slope·x + intercept.
		for( int i = 0; i < 4; i++ )
		{
			// a の辺の直線
			float a1 = (((ZSortData)a).pointY[(i + 1) % 4] - ((ZSortData)a).pointY[i]) / 
					   (((ZSortData)a).pointX[(i + 1) % 4] - ((ZSortData)a).pointX[i]);
			float b1 = ((ZSortData)a).pointY[i] - a1 * ((ZSortData)a).pointX[i];
			
			// b の向かい合う辺の直線
			float a2 = (((ZSortData)b).pointY[(i + 2 + 1) % 4] - ((ZSortData)b).pointY[(i + 2) % 4]) /
					(((ZSortData)b).pointX[(i + 2 + 1) % 4] - ((ZSortData)b).pointX[(i + 2) % 4]);
			float b2 = ((ZSortData)b).pointY[(i + 2) % 4] - a2 * ((ZSortData)b).pointX[(i +2) % 4];
			
			// 辺のX範囲が重なっているか
			if( ((ZSortData)a).pointX[i] <= ((ZSortData)a).pointX[(i + 1) % 4] )
			{				
				if( ((ZSortData)a).pointX[i]         <= ((ZSortData)b).pointX[(i + 2) % 4]     && 
				   ((ZSortData)b).pointX[(i + 2 + 1) % 4] <= ((ZSortData)a).pointX[(i + 1) % 4] &&
				   b1 < b2 )
				{
					//入れ替えが必要
					return 1;
				}
			}
			else
			{
				if( ((ZSortData)b).pointX[(i + 2) % 4]     <= ((ZSortData)a).pointX[i]         && 
				   ((ZSortData)a).pointX[(i + 1) % 4] <= ((ZSortData)b).pointX[(i + 2 + 1) % 4] &&
				   b1 < b2 )
				{
					//入れ替えが必要
					return 1;
				}
			}
		}
		// No edge pair met the test, so the current order stands.
		return -1;
	}
}
