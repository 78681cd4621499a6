/*
 * Holds the point tables that AnimationMesh turns into meshes. Each row is a flat list of pixel
 * coordinates read as x,y pairs, with y measured down from the top of the image. Pairs 2k and 2k+1
 * form edge k of a triangle strip, and each neighbouring pair of edges becomes a quad of two
 * triangles. An eight-value row gives four vertices and one quad, so it draws the whole image as a
 * single rectangle; longer rows give more edges, revealed one after another.
 */
using UnityEngine;


/// <summary>
/// Every row needs a length that is a multiple of four and at least eight, or AnimationMesh reads
/// past its end or sizes its triangle array wrongly. Coordinates should lie within the imgWidth and
/// imgHeight set on the AnimationMesh so the UVs stay between 0 and 1. Rows are picked only by
/// position through AnimationMesh.index, so inserting or removing a row shifts every row after it.
/// The array is static and shared by all instances.
/// </summary>
public class AnimationMeshData {

	/// <summary>
	/// AnimationMesh selects rows through its own integer index, not through these names.
	/// </summary>
	public enum index
	{
		ribbon,
		koi1,
		koi2,
		koi3,
		koi4
	}

	/// <summary>
	/// 点の座標
	/// </summary>
	public static int[][] pointPos =
	{
		//リボンの座標
		new int[]{632, 0, 0, 0, 632, 320, 0, 320},
		//koi1の座標
		new int[]{358, 0, 0, 0, 358, 354, 0, 354},
		//koi2の座標
		new int[]{208, 0, 0, 0, 208, 208, 0, 208},
		//koi3の座標
		new int[]{324, 36, 244, 12, 309, 69, 254, 69, 110, 40, 110, 40, 142, 56, 153, 90, 215, 60, 215, 80, 284, 62, 284, 80, 342, 60, 342, 80, 372, 28, 372, 85, 425, 80, 425, 80, 256, 60, 256, 60, 284, 75, 235, 75, 280, 120, 240, 120, 251, 159, 224, 146, 205, 200, 190, 178, 138, 214, 138, 214, 314, 34, 314, 34, 337, 75, 287, 75, 326, 128, 284, 128, 325, 180, 286, 151, 283, 191, 238, 155, 257, 101, 257, 101, 248, 121, 207, 86, 195, 152, 175, 130, 138, 172, 132, 156, 77, 178, 80, 154, 3, 137, 41, 128, 39, 65, 63, 110, 123, 85, 104, 123, 179, 138, 132, 151, 324, 109, 324, 109, 386, 113, 355, 149, 424, 146, 386, 184, 194, 175, 194, 175, 218, 208, 194, 207, 213, 264, 172, 240, 162, 308, 134, 268, 220, 177, 220, 177, 271, 207, 218, 189, 269, 257, 222, 312, 335, 275, 303, 301, 381, 263, 365, 294, 427, 236, 435, 247, 439, 211, 485, 197, 410, 225, 398, 182, 374, 252, 391, 228, 342, 290, 322, 270, 277, 338, 253, 323, 191, 369, 181, 332, 116, 361, 138, 320, 58, 317, 99, 285, 250, 184, 250, 184, 322, 203, 301, 265, 348, 205, 347, 237, 397, 220, 370, 259, 436, 275, 390, 296},
		//koi4の座標
		new int[]{224, 0, 0, 0, 224, 218, 0, 218},
		//koi5の座標
		new int[]{194, 0, 0, 0, 194, 198, 0, 198},
		//koi6の座標
		new int[]{228, 0, 0, 0, 228, 192, 0, 192},

		//sozai_sirase_01
		new int[]{448, 0, 0, 0, 448, 280, 0, 280},
		//sozai_sirase_02
		new int[]{166, 0, 0, 0, 166, 346, 0, 346},

		//sozai_sirase_03
		new int[]{320, 0, 0, 0, 320, 256, 0, 256},
		//sozai_sirase_04
		new int[]{212, 0, 0, 0, 212, 204, 0, 204},
		//sozai_sirase_05
		new int[]{192, 0, 0, 0, 192, 204, 0, 204},

		//sozai_nujinenskz
		new int[]{177, 278, 204, 344, 350, 202, 387, 278, 501, 104, 588, 125, 502, 91, 606, 18, 487, 83, 473, 6, 340, 133, 307, 65, 206, 223, 153, 164, 110, 332, 48, 297, 76, 464, 4, 454, 164, 555, 54, 659, 305, 557, 313, 636, 474, 504, 498, 570, 656, 430, 681, 500, 824, 378, 841, 445, 994, 347, 1000, 416, 1186, 349, 1129, 424, 1225, 431, 1138, 438, 1083, 594, 1028, 496},
		
		//boin_star
		new int[]{494, 0, 0, 0, 494, 378, 0, 378},

        //背景
        new int[]{1920, 0, 0, 0, 1920, 960, 0, 960},

		new int[]{16 ,4 ,6 ,15 ,33 ,10 ,18 ,30 ,39 ,16 ,36 ,43 ,47 ,15 ,49 ,36 ,83 ,26 ,75 ,56},

		//body.png
		new int[]{78, 0, 0, 0, 78, 86, 0, 86},

		//kokodejikkenn_txt
		new int[]{171, 0, 0, 0, 171, 143, 0, 143},

		//kokodejikkenn_txt
		new int[]{95, 20, 68, 13, 95, 42, 68, 61, 118, 50, 118, 61, 144, 44, 153, 51, 163, 24, 179, 23, 163, 24, 168, 12, 139, 39, 132, 32, 126, 49, 119, 49, 111, 64, 101, 62, 61, 96, 61, 73, 6, 72, 22, 54},

        //arrow
		new int[]{89, 0, 0, 0, 89, 77, 0, 77},
		new int[]{264, 0, 0, 0, 264, 132, 0, 132},

		//gash_tex
        new int[]{132,8 ,103,0,127,23,105,23,47 ,11,47 ,11,57 ,18,61 ,30,104,22,105,28,144,23,144,28,153,8 ,154,28,174,28,174,28,104,15,104,15,115,27,97 ,27,110,52,97 ,46,94 ,70,87 ,61,73 ,83,69 ,73,51 ,86,51 ,82,125,26,125,26,137,25,118,25,134,45,117,48,133,70,116,56,108,82,97 ,57,105,26,105,26,99 ,46,83 ,30,65 ,64,61 ,56,34 ,75,34 ,58,0  ,48,15 ,48,13 ,20,18 ,39,43 ,27,36 ,43,73 ,52,54 ,59,133,33,130,43,173,50,162,77,94 ,88,79 ,81,72 ,121,43 ,110},
     
        //gash_tex_oui
        new int[]{89, 0, 0, 0, 89, 92, 0, 92},

        //gash_tex_zun
        new int[]{92, 0, 0, 0, 92, 87, 0, 87},

        //gash_tex_none
        new int[]{115, 0, 0, 0, 115, 115, 0, 115},

        //gash_tum
        new int[]{152, 0, 0, 0, 152, 94, 0, 94},
		//gash_tum_oui
		new int[]{66, 0, 0, 0, 66, 141, 0, 141},
		//gash_tum_none
		new int[]{139, 0, 0, 0, 139, 106, 0, 106},
		//gash_tum_zun
		new int[]{92, 0, 0, 0, 92, 101, 0, 101},

        new int[]{732, 0, 0, 0, 732, 293, 0, 293},
	};
}
