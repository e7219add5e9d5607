/*
 * Holds color tables that other scripts look up by character set name, such as "basic" or
 * "fireAlt". Awake fills charactercol with four block colors per set and characterBGcol with one
 * background color per set. SurvivalColors reads the palettes in Start, and SurvivalMode reads
 * both tables through board.spriteDictionary when it scores a group or changes level. Any set name
 * used as a key elsewhere must be added here, because indexing a Dictionary with a missing key
 * throws KeyNotFoundException. The animator and sprite tables are allocated but get no entries in
 * this code.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// SurvivalColors reaches this component through a scene object named "SpriteDictionary".
/// </summary>
public class SpriteDictionary : MonoBehaviour {
	// set of four animator controllers, one for each color
	public RuntimeAnimatorController[] facesBasic =
		new RuntimeAnimatorController[4];
	
	// 100% not a list but a key-value match of color to animator controllers
	public Dictionary<string, Animator[]> facesList =
		new Dictionary<string, Animator[]>();

	// key-value pairs of character set with list of 2 colors
	// primary color (0) sets block color, and secondary color (1) sets block
	// symbol color
	public Dictionary<string, string[]> characterSets =
		new Dictionary<string, string[]>();

	//key-value pairs for setting background BG colors per set
	public Dictionary<string, Sprite> characterBGs =
		new Dictionary<string, Sprite>();

	/// <summary>
	/// Background color for each set name. SurvivalMode sends it to the background when the set
	/// changes and passes it to the points popup's particles.
	/// </summary>
	public Dictionary<string, Color> characterBGcol =
		new Dictionary<string, Color>();

	/// <summary>
	/// Four colors for each set, indexed by a block's character number. SurvivalMode spawns blocks
	/// with Random.Range(0, 4), which yields 0 to 3, so every palette needs exactly four entries.
	/// SurvivalColors reads index i for each of its sprites.
	/// </summary>
	public Dictionary<string, Color[]> charactercol =
		new Dictionary<string, Color[]>();

	/// <summary>
	/// Runs before the Start methods of objects loaded with it, so readers that look sets up in
	/// Start find the tables filled. A set left out here fails at its first lookup, not here.
	/// </summary>
	void Awake()
	{
		// Colors are 0 to 1 floats, the 0-255 value divided by 255.
		charactercol["basic"] = new Color[]{
			new Color(1f,0.90588236f,0.4509804f),
	        new Color(0.20784314f,0.8980392f,0.8627451f),
	        new Color(0.5568628f,0.8784314f,0.37254903f),
			new Color(0.9882353f,0.53333336f,0.53333336f)
		};
		// Each set's background is stored right after its palette under the same key, so both
		// tables hold the same set names.
		characterBGcol["basic"] = new Color(0.7411765f,0.7019608f,0.7764706f);

		// The "Alt" sets are separate keys with their own palettes and backgrounds. SurvivalMode's
		// level list steps through the eight base sets before their Alt versions.
		charactercol["basicAlt"] = new Color[]{
			new Color(1.0f,1.0f,0.0f), //yellow
			new Color(0.1725490196f,0.9215686275f,1.0f), // cyan
			new Color(0.3725490196f,1.0f,0.3725490196f), // green
			new Color(1.0f,0.05098039216f,0.7529411765f) // pink
		};
		characterBGcol["basicAlt"] = new Color(0.14901961f, 0.14901961f, 0.14901961f);

		charactercol["icecream"] = new Color[] {
			new Color(1.0f,1.0f,1.0f),
			new Color(0.5294117647f,0.4039215686f,0.2823529412f),
			new Color(1.0f,0.8f,1.0f),
			new Color(0.7764705882f,0.7215686275f,0.5450980392f),
		};
		characterBGcol["icecream"] = new Color(0.68235296f, 0.8784314f, 0.8862745f);

		charactercol["icecreamAlt"] = new Color[] {
			new Color(0.8235294118f,0.7176470588f,0.4549019608f),
			new Color(0.9490196078f,0.968627451f,0.3490196078f),
			new Color(0.4745098039f,0.8549019608f,0.9921568627f),
			new Color(1.0f,0.5294117647f,0.9215686275f),
		};
		characterBGcol["icecreamAlt"] = new Color(0.6431373f, 0.654902f, 0.6901961f);

		charactercol["ice"] = new Color[] {
			new Color(0.5450980392f,0.8823529412f,0.9215686275f),
			new Color(0.8705882353f,0.9843137255f,1.0f),
			new Color(0.1176470588f,0.6549019608f,0.8823529412f),
			new Color(0.6313725490f,0.7529411765f,0.8862745098f),
		};
		characterBGcol["ice"] = new Color(1f, 0.8509804f, 0.52156866f);

		charactercol["iceAlt"] = new Color[] {
			new Color(0.7764705882f,0.5843137255f,0.7568627451f),
			new Color(1.0f,1.0f,1.0f),
			new Color(0.6196078431f,0.8509803922f,0.8862745098f),
			new Color(0.5843137255f,0.6313725490f,0.8078431373f),
		};
		characterBGcol["iceAlt"] = new Color(0.9843137f, 0.92941177f, 0.54509807f);

		charactercol["fire"] = new Color[] {
			new Color(0.9098039216f,0.4156862745f,0.09019607843f),
			new Color(1.0f,0.8f,0.0f),
			new Color(0.9882352941f,0.6509803922f,0.4235294118f),
			new Color(0.9058823529f,0.8745098039f,0.7607843137f),
		};
		characterBGcol["fire"] = new Color(0.7058824f, 0.7058824f, 0.7058824f);

		charactercol["fireAlt"] = new Color[] {
			new Color(0.9176470588f,0.6313725490f,0.07058823529f),
			new Color(0.5764705882f,0.5764705882f,0.5764705882f),
			new Color(0.968627451f,0.4823529412f,0.4705882353f),
			new Color(0.9450980392f,0.8274509804f,0.2549019608f),
		};
		characterBGcol["fireAlt"] = new Color(0.1450980392f,0.1254901961f,0.09019607843f);

		charactercol["forest"] = new Color[] {
			new Color(0.8196078431f,0.5450980392f,0.3607843137f),
			new Color(0.4039215686f,0.7803921569f,0.4117647059f),
			new Color(0.9921568627f,0.7725490196f,0.0f),
			new Color(1.0f,0.9921568627f,1.0f),
		};
		characterBGcol["forest"] = new Color(0.6078431373f,0.9098039216f,0.9019607843f);

		charactercol["forestAlt"] = new Color[] {
			new Color(0.9568627451f,0.5607843137f,0.0f),
			new Color(0.9450980392f,0.9450980392f,0.9450980392f),
			new Color(0.8f,0.9921568627f,0.5921568627f),
			new Color(0.9921568627f,0.5921568627f,0.8078431373f),
		};
		// forestAlt uses the same background values as forest, so switching between the two
		// changes only the block colors.
		characterBGcol["forestAlt"] = new Color(0.6078431373f,0.9098039216f,0.9019607843f);

		charactercol["threes"] = new Color[] {
			new Color(0.4f,0.8f,1.0f),
			new Color(1.0f,0.4f,0.5019607843f),
			new Color(1.0f,0.8f,0.4f),
			new Color(0.99607843f,1.0f,1.0f),
		};
		characterBGcol["threes"] = new Color(0.7333333333f,0.8509803922f,0.8509803922f);

		charactercol["threesAlt"] = new Color[] {
			new Color(0.4f,0.8f,1.0f),
			new Color(1.0f,0.4f,0.5019607843f),
			new Color(0.1921568627f,0.431372549f,0.5490196078f),
			new Color(0.5529411765f,0.5843137255f,0.6509803922f),
		};
		characterBGcol["threesAlt"] = new Color(0.1529411765f,0.1490196078f,0.1921568627f);

		charactercol["miku"] = new Color[] {
			new Color(1.0f,0.4039215686f,0.662745098f),
			new Color(0.8705882353f,0.9529411765f,0.9529411765f),
			new Color(0.0235294117647f,0.6313725490f,0.6352941176f),
			new Color(0.3215686275f,0.9450980392f,0.9294117647f),
		};
		characterBGcol["miku"] = new Color(0.6392156863f,0.6392156863f,0.6392156863f);

		charactercol["mikuAlt"] = new Color[] {
			new Color(0.3843137255f,0.5058823529f,0.7686274510f),
			new Color(0.9764705882f,0.9764705882f,0.984313725f),
			new Color(0.7019607843f,0.8980392157f,1.0f),
			new Color(0.949019608f,0.607843137f,0.6941176471f),
		};
		characterBGcol["mikuAlt"] = new Color(0.9568627451f,0.8274509804f,0.8392156863f);

		charactercol["witchesbrew"] = new Color[] {
			new Color(0.5647058824f,0.7686274510f,0.07058823529f),
			new Color(0.7058823529f,0.5843137255f,0.7764705882f),
			new Color(0.5764705882f,0.5764705882f,0.5764705882f),
			new Color(0.9176470588f,0.6470588235f,0.1176470588f),
		};
		characterBGcol["witchesbrew"] = new Color(0.1450980392f,0.1254901961f,0.09019607843f);

		charactercol["witchesbrewAlt"] = new Color[] {
			new Color(0.9176470588f,0.262745098f,0.6235294118f),
			new Color(0.9176470588f,0.5764705882f,0.2352941176f),
			new Color(1.0f,0.9215686275f,0.5294117647f),
			new Color(0.6235294118f,0.8666666667f,0.03529411765f),
		};
		characterBGcol["witchesbrewAlt"] = new Color(0.4470588235f,0.6941176471f,0.6627450980f);

		// All four blankslate entries are equal, so blocks of every character number get the same
		// color in this set.
		charactercol["blankslate"] = new Color[] {
			new Color(0.9450980392f,0.9450980392f,0.9450980392f),
			new Color(0.9450980392f,0.9450980392f,0.9450980392f),
			new Color(0.9450980392f,0.9450980392f,0.9450980392f),
			new Color(0.9450980392f,0.9450980392f,0.9450980392f),
		};
		characterBGcol["blankslate"] = new Color(0.2f, 0.2f, 0.2f);

		// gumi repeats the witchesbrewAlt palette and background value for value, under its own
		// key.
		charactercol["gumi"] = new Color[] {
			new Color(0.9176470588f,0.262745098f,0.6235294118f),
			new Color(0.9176470588f,0.5764705882f,0.2352941176f),
			new Color(1.0f,0.9215686275f,0.5294117647f),
			new Color(0.6235294118f,0.8666666667f,0.03529411765f),
		};
		characterBGcol["gumi"] = new Color(0.4470588235f,0.6941176471f,0.6627450980f);

		charactercol["darkmiku"] = new Color[] {
			new Color(1.0f,0.3019607843f,0.3803921569f),
			new Color(1.0f,1.0f,1.0f),
			new Color(0.6745098039f,0.2549019608f,0.8705882353f),
			new Color(0.0f,0.968627451f,0.9294117647f),
		};
		characterBGcol["darkmiku"] = new Color(0.04313725490f,0.04313725490f,0.04313725490f);

		// pixelBasic repeats the basic palette and background value for value, under its own key.
		charactercol["pixelBasic"] = new Color[]{
			new Color(1f,0.90588236f,0.4509804f),
	        new Color(0.20784314f,0.8980392f,0.8627451f),
	        new Color(0.5568628f,0.8784314f,0.37254903f),
			new Color(0.9882353f,0.53333336f,0.53333336f)
		};
		characterBGcol["pixelBasic"] = new Color(0.7411765f,0.7019608f,0.7764706f);
	}
}
