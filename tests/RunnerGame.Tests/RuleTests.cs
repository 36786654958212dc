/*
 * Tests for the rules the game's jobs rest on, each calling the game's own methods with small
 * known inputs: model encoding, parsing a tiny model into sheet frames and flat-shaded triangles
 * under a comma-decimal culture, digit layout, movement limits, collision, angle wrapping,
 * best-value saving and key mapping. They share the Game fixture, whose temporary working
 * directory receives sozai/tiny.mqo, and several replace static game state directly.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

/// <summary>The rules and branches the jobs rest on.</summary>
[Collection("Game")]
public class RuleTests
{
	/// <summary>
	/// Only RepoSozai is used, to read a shipped model from the repo rather than the working copy.
	/// </summary>
	readonly GameFixture game;
	public RuleTests(GameFixture game) { this.game = game; }

	[Fact]
	public void McoEncodingRoundTrips()
	{
		byte[] stored = File.ReadAllBytes(Path.Combine(game.RepoSozai, "mm_004.mo"));
		// Clone hands the decoder a copy, so stored still holds the file bytes for the re-encode
		// comparison.
		byte[] plain = Mco.Chg_Bin((byte[])stored.Clone());
		Assert.StartsWith("Metasequoia Document", Encoding.ASCII.GetString(plain));
		Assert.Equal(stored, Mco.Chg_Str(plain));

		// 0x00 and 0x0f are the substituted bytes; both halves are covered.
		byte[] bytes = { 0x00, 0x0f, 0xf0, 0x00, 0x0f, 0x00, 0x0f, 0xff, 0x0f, 0x00 };
		byte[] encoded = Mco.Chg_Str((byte[])bytes.Clone());
		Assert.NotEqual(bytes, encoded);
		Assert.Equal(bytes, Mco.Chg_Bin(encoded));
	}

	// Two objects (frames), each one quad, then a triangle; written encoded as the game stores models.
	const string TinyModel =
		"Metasequoia Document\nFormat Text Ver 1.0\n\nMaterial 1 {\n" +
		"\t\"mat1\" col(1.000 1.000 1.000 1.000) tex(\"mm_004.png\")\n}\n" +
		"Object \"f0\" {\n\tvisible 15\n\tvertex 4 {\n" +
		"\t\t-3.0000 3.0000 0.0000\n\t\t3.0000 3.0000 0.0000\n\t\t3.0000 -3.0000 0.0000\n\t\t-3.0000 -3.0000 0.0000\n\t}\n" +
		"\tface 1 {\n\t\t4 V(0 1 2 3) M(0) UV(0.00000 0.00000 1.00000 0.00000 1.00000 1.00000 0.00000 1.00000)\n\t}\n}\n" +
		"Object \"f1\" {\n\tvisible 15\n\tvertex 4 {\n" +
		"\t\t-2.0000 -5.0000 0.0000\n\t\t4.0000 -5.0000 0.0000\n\t\t4.0000 7.0000 0.0000\n\t\t-2.0000 7.0000 0.0000\n\t}\n" +
		"\tface 1 {\n\t\t4 V(0 1 2 3) M(0) UV(0.1 0.2 0.3 0.4 0.5 0.6 0.7 0.8)\n\t}\n}\n" +
		"Object \"f2\" {\n\tvisible 15\n\tvertex 3 {\n\t\t-1.5000 1.0000 0.0000\n\t\t1.0000 1.0000 0.0000\n\t\t1.0000 -1.0000 0.0000\n\t}\n" +
		"\tface 1 {\n\t\t3 V(0 1 2) M(0) UV(0.1 0.2 0.3 0.4 0.5 0.6)\n\t}\n}\nEof\n";

	// A comma-decimal locale must not change how the model's numbers read.
	static T InGermanLocale<T>(Func<T> load)
	{
		var old = CultureInfo.CurrentCulture;
		// de-DE writes decimals with a comma, so any parse that used the current culture would
		// misread 3.0000.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		try { return load(); }
		finally { CultureInfo.CurrentCulture = old; }
	}

	[Fact]
	public void MaterialSheetFrameSizesAndUvOrder()
	{
		Mco.Save_MocoData("sozai/tiny.mqo", TinyModel);
		var sheet = InGermanLocale(() => new MqoMaterialData("sozai/tiny.mqo"));

		Assert.Equal("tiny", sheet.mqoname);
		Assert.Equal(3, sheet.frame_uv.Length);
		// Each size equals the first vertex's absolute coordinates: f1 starts at -2 -5 0 and gives
		// 2 5 0, not its half extent 3 6.
		Assert.Equal(new[] { 3f, 3f, 0f }, sheet.frame_size[0]);
		Assert.Equal(new[] { 2f, 5f, 0f }, sheet.frame_size[1]);
		Assert.Equal(new[] { 1.5f, 1f, 0f }, sheet.frame_size[2]);
		// u0 v0 u1 v1 u3 v3 u2 v2; a triangle's third corner stands in for the fourth.
		Assert.Equal(new[] { 0.1f, 0.2f, 0.3f, 0.4f, 0.7f, 0.8f, 0.5f, 0.6f }, sheet.frame_uv[1]);
		Assert.Equal(new[] { 0.1f, 0.2f, 0.3f, 0.4f, 0.5f, 0.6f, 0.5f, 0.6f }, sheet.frame_uv[2]);
	}

	[Fact]
	public void ModelQuadBecomesTwoTrianglesWithFaceNormals()
	{
		Mco.Save_MocoData("sozai/tiny.mqo", TinyModel);
		var model = InGermanLocale(() => new MqoData("sozai/tiny.mqo"));

		// Fan a b c, a c d.
		float[] a = { -3, 3, 0 }, b = { 3, 3, 0 }, c = { 3, -3, 0 }, d = { -3, -3, 0 };
		Assert.Equal(new[] { a, b, c, a, c, d }.SelectMany(v => v), model.vData[0]);
		// Every triangle corner is stored as its own vertex, so indices just count 0 to 5 and
		// vertex_pos_no is two triangles times three.
		Assert.Equal(new uint[] { 0, 1, 2, 3, 4, 5 }, model.iData[0]);
		Assert.Equal(6, model.vertex_pos_no[0]);
		// -(b-a)x(c-a) normalised: this clockwise face faces +Z; the other object's faces -Z.
		Assert.Equal(Enumerable.Repeat(new[] { 0f, 0f, 1f }, 6).SelectMany(v => v), model.nData[0]);
		// For f1, b-a is (6,0,0) and c-a is (6,12,0); their cross product (0,0,72), negated and
		// normalised, is (0,0,-1).
		Assert.Equal(Enumerable.Repeat(new[] { 0f, 0f, -1f }, 6).SelectMany(v => v), model.nData[1]);
	}

	[Fact]
	public void NumberDigitsAndAlignment()
	{
		var number = new NumberObj();
		number.initNumberObj(10f, 0f, 0f, 123, 1f, "mm_002");
		Assert.Equal(3, number.DigitCount());
		// Digit(0) is the ones digit, so 123 reads back as 3 2 1.
		Assert.Equal(new short[] { 3, 2, 1 }, Enumerable.Range(0, 3).Select(number.Digit));

		float w = GraphicsSet.GetGraphicsData("mm_002").frame_size[0][0] * 1.6f;
		Assert.Equal(10f + w, number.DigitX(0), 4);          // centre (default)
		number.AlignSet(1);
		// Left alignment: digit 1 lands at 10 + 2w - w, that is 10 + w.
		Assert.Equal(10f + 2 * w - w, number.DigitX(1), 4);  // left
		number.AlignSet(2);
		Assert.Equal(10f - 2 * w, number.DigitX(2), 4);      // right

		number.initNumberObj(10f, 0f, 0f, 1234, 1f, "mm_002");
		number.AlignSet(0);
		Assert.Equal(10f + 1.5f * w, number.DigitX(0), 4);   // even length: half a digit less
	}

	[Fact]
	public void PlayerMovementClampsFrictionAndJump()
	{
		var player = new PlayerObj();
		// Speed is clamped to ±1 per axis, so adding 5 or -5 leaves 1 or -1.
		player.AddSpeedX(5f);
		player.AddSpeedZ(-5f);
		Assert.Equal(1f, player.speed.X);
		Assert.Equal(-1f, player.speed.Z);

		player.position.X = 59.5f;
		player.position.Z = -49.5f;
		// 59.5 + 1 and -49.5 - 1 overshoot and are clamped to 60 and -50; the update then scales X
		// speed from 1 to 0.95.
		player.MoveUpdate();
		Assert.Equal(60f, player.position.X);
		Assert.Equal(-50f, player.position.Z);
		Assert.Equal(0.95f, player.speed.X);

		player.AddSpeedX(-5f);
		player.AddSpeedZ(5f);
		player.position.X = -59.5f;
		player.position.Z = 4.5f;
		// -59.5 - 1 stops at -60 and 4.5 + 1 at 5, so Z is held between -50 and 5.
		player.MoveUpdate();
		Assert.Equal(-60f, player.position.X);
		Assert.Equal(5f, player.position.Z);

		player.Jump();
		Assert.Equal(1.7f, player.speed.Y);
		player.MoveUpdate();
		player.Jump();                              // airborne: no second jump
		// One update takes 0.05 off the jump speed 1.7, and the second Jump, made in the air,
		// leaves 1.65 unchanged.
		Assert.Equal(1.65f, player.speed.Y, 5);
	}

	[Fact]
	public void CollisionNeedsOverlapNotTouch()
	{
		var size = new Vector3_lite(1f, 1f, 0f);
		Func<float, float, bool> hits = (x, y) =>
			GameProcess.CheckCollision(new Vector3_lite(0f, 0f, 0f), new Vector3_lite(x, y, 0f), size, size);
		// With both sizes 1 the limit on each axis is 2; at exactly 2 the boxes only touch and no
		// hit is reported.
		Assert.False(hits(2f, 0f));
		Assert.False(hits(-2f, 0f));
		Assert.False(hits(0f, 2f));
		Assert.False(hits(0f, -2f));
		Assert.True(hits(1.9f, 0f));
		// -1.9, 1.9 is inside the limit on both axes at once, so the diagonal overlap hits.
		Assert.True(hits(-1.9f, 1.9f));
	}

	[Fact]
	public void MoveVectorAngleWrapsIntoTheTable()
	{
		var move = new Vector3_lite(0f, 0f, 0f);
		GameProcess.ChangeMoveVec(ref move, -30f, 2f);
		// -30 degrees is wrapped by adding 360, so x is 2 times cos 330°.
		Assert.Equal(2f * (float)Math.Cos(330 * Math.PI / 180), move.x, 5);
		// -0.000001 + 360 rounds to 360 in float: entry 0, not past the end.
		GameProcess.ResetMoveVec(ref move, -0.000001f, 2f);
		Assert.Equal(2f, move.x, 5);
		Assert.Equal(0f, move.y, 5);
	}

	[Fact]
	public void ItemCountKeepsHigherOnceSet()
	{
		GameSaveData.stageCoinTable = new System.Collections.Hashtable();
		GameSaveData.setStageLove(0, 1, 5);
		GameSaveData.setStageLove(0, 1, 3);
		// The lower 3 after 5 is dropped; the higher 8 below replaces it.
		Assert.Equal(5, GameSaveData.getStageLove(0, 1));
		GameSaveData.setStageLove(0, 1, 8);
		Assert.Equal(8, GameSaveData.getStageLove(0, 1));

		GameSaveData.stageCoinTable["id02"] = 0;
		// A stored 0 does not block a lower value: -1 replaces it, so 0 acts as unset.
		GameSaveData.setStageLove(0, 2, -1);
		Assert.Equal(-1, GameSaveData.getStageLove(0, 2));
	}

	[Fact]
	public void KeysMapToGameInputsAndPadLeavesHeldKeys()
	{
		KeyInput.KeyInit();
		JoyInput.InitializeJoyStick();
		KeyInput.KeyDown("Escape");                 // not a listed key
		Assert.True(KeyInput.NoKeyPress());

		KeyInput.KeyDown("W");
		Assert.True(InputStatus.GetKey(InputStatus.UP_KEY));
		Assert.False(KeyInput.NoKeyPress());
		JoyInput.GetJoyKey();                       // no pad: would write false if it could
		// The held key survives the pad poll here, so with no pad the keyboard state stays as it
		// was.
		Assert.True(InputStatus.GetKey(InputStatus.UP_KEY));

		KeyInput.KeyUp("W");
		Assert.False(InputStatus.GetKey(InputStatus.UP_KEY));
		// Releasing W clears UP_KEY and leaves no listed key pressed.
		Assert.True(KeyInput.NoKeyPress());
	}
}
