using ScreenGamePad.Buttons;
using ScreenGamePad.Util;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace ScreenGamePad.Layout
{
    /// <summary>
    /// Builds the three built-in layouts once, when the class is first touched. Each one is a
    /// LayoutSetting whose buttonSettings list holds every button, the five function buttons
    /// included.
    /// </summary>
    public static class PresetLayouts
    {
        /// <summary>
        /// The field initializers run before the static constructor, so these three instances
        /// already exist when the create methods fill them in.
        /// </summary>
        public static LayoutSetting Default = new LayoutSetting();
        public static LayoutSetting Large = new LayoutSetting();
        public static LayoutSetting FightingGame = new LayoutSetting();

        /// <summary>
        /// The order here (Default, Large, FightingGame) is the order the presets are listed in.
        /// </summary>
        public static List<LayoutSetting> PresetLayoutList;

        static PresetLayouts()
        {
            // Each create method fills the matching static instance in place. PresetLayoutList
            // only collects the references afterwards, so this call order does not matter.
            createDefaultLayout();
            createLargeLayout();
            createFightingGameLayout();

            // The three instances are added, not copies of them, so a later change to Default is
            // also seen through this list.
            PresetLayoutList = new List<LayoutSetting>();
            PresetLayoutList.Add(Default);
            PresetLayoutList.Add(Large);
            PresetLayoutList.Add(FightingGame);
        }

        /// <summary>
        /// Standard pad. The X/Z/A/S diamond is anchored bottom-right, the eight-way pad
        /// bottom-left, Space/Shift/Menu along the bottom, and two faint plates sit behind each
        /// cluster.
        /// </summary>
        private static void createDefaultLayout()
        {
            Default.isPreset = true;
            Default.name = "ScreenGamePad_Preset_Default";
            Default.displayName = "Default";
            // Preview image for the layout picker, built from an embedded resource.
            Default.ssImageSource = ImageUtil.ToImageSource(Properties.Resources.PresetLayoutSs_Default);

            // A new FunctionButtons is made for each layout, so each layout holds its own function
            // button objects and none are shared between layouts.
            FunctionButtons functionButtons = new FunctionButtons();
            functionButtons.addToLayout(Default);

            var btnX = new ButtonSetting();
            btnX.Shape = ButtonSetting.ButtonShapes.Circle;
            // 52 / 2 is integer division and gives 26. The diamond's right edge sits 26 from the
            // right side of the window. X is the top-right point of the diamond: right 26, bottom
            // 124.
            btnX.Margin = new Thickness(0, 0, (52 / 2), 124);
            btnX.Width = 80;
            btnX.Height = 80;
            btnX.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
            btnX.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
            btnX.Label = "X";
            btnX.ConvertKeys[0] = Key.X;
            Default.buttonSettings.Add(btnX);

            var btnZ = new ButtonSetting();
            btnZ.Shape = ButtonSetting.ButtonShapes.Circle;
            // Z is 67 further in and 67 lower than X: right 93, bottom 57. X, Z, A and S step by
            // 67 in each direction to form the diamond.
            btnZ.Margin = new Thickness(0, 0, (52 / 2) + 67, 57);
            btnZ.Width = 80;
            btnZ.Height = 80;
            btnZ.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
            btnZ.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
            btnZ.Label = "Z";
            btnZ.ConvertKeys[0] = Key.Z;
            Default.buttonSettings.Add(btnZ);

            var btnA = new ButtonSetting();
            btnA.Shape = ButtonSetting.ButtonShapes.Circle;
            // A is the left point of the diamond: right 26 + 134 = 160, at the same bottom (124)
            // as X.
            btnA.Margin = new Thickness(0, 0, (52 / 2) + 134, 124);
            btnA.Width = 80;
            btnA.Height = 80;
            btnA.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
            btnA.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
            btnA.Label = "A";
            btnA.ConvertKeys[0] = Key.A;
            Default.buttonSettings.Add(btnA);

            var btnS = new ButtonSetting();
            btnS.Shape = ButtonSetting.ButtonShapes.Circle;
            // S is the top point of the diamond: right 93, bottom 124 + 67 = 191.
            btnS.Margin = new Thickness(0, 0, (52 / 2) + 67, 191);
            btnS.Width = 80;
            btnS.Height = 80;
            btnS.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
            btnS.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
            btnS.Label = "S";
            btnS.ConvertKeys[0] = Key.S;
            Default.buttonSettings.Add(btnS);

            // Dpad
            double Offset = 20;
            double SubOffset = 0;

            #region Straight Buttons
            var btnDpadLeft = new ButtonSetting();
            btnDpadLeft.Shape = ButtonSetting.ButtonShapes.Polygon;
            // A 95×80 pentagon whose point faces right toward the pad centre. Its box spans left
            // 31..126, and the Right arm starts at 126, so the two meet with no gap.
            btnDpadLeft.VertexList = new List<Point>() { new Point(40 + 55, 40), new Point(55, 40 + 40), new Point(0, 40 + 40), new Point(0, 0), new Point(55, 0) };
            btnDpadLeft.Margin = new Thickness(31 + SubOffset, 0, 0, 102 + Offset);
            btnDpadLeft.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            btnDpadLeft.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
            btnDpadLeft.Label = "";
            btnDpadLeft.ConvertKeys[0] = Key.Left;
            Default.buttonSettings.Add(btnDpadLeft);

            var btnDpadUp = new ButtonSetting();
            btnDpadUp.Shape = ButtonSetting.ButtonShapes.Polygon;
            // An 80×95 pentagon pointing down. It sits at left 86..166, bottom 162..257, directly
            // over the centre formed by Left and Right.
            btnDpadUp.VertexList = new List<Point>() { new Point(40, 40 + 55), new Point(40 + 40, 55), new Point(80, 0), new Point(0, 0), new Point(0, 0 + 55) };
            btnDpadUp.Margin = new Thickness(86 + SubOffset, 0, 0, 142 + Offset);
            btnDpadUp.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            btnDpadUp.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
            btnDpadUp.Label = "";
            btnDpadUp.ConvertKeys[0] = Key.Up;
            Default.buttonSettings.Add(btnDpadUp);

            var btnDpadRight = new ButtonSetting();
            btnDpadRight.Shape = ButtonSetting.ButtonShapes.Polygon;
            // Mirror of Left, with its point at x = 0. It spans left 126..221.
            btnDpadRight.VertexList = new List<Point>() { new Point(0, 40), new Point(0 + 40, 0), new Point(40 + 55, 0), new Point(40 + 55, 40 + 40), new Point(40, 40 + 40) };
            btnDpadRight.Margin = new Thickness(126 + SubOffset, 0, 0, 102 + Offset);
            btnDpadRight.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            btnDpadRight.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
            btnDpadRight.Label = "";
            btnDpadRight.ConvertKeys[0] = Key.Right;
            Default.buttonSettings.Add(btnDpadRight);

            var btnDpadDown = new ButtonSetting();
            btnDpadDown.Shape = ButtonSetting.ButtonShapes.Polygon;
            // Mirror of Up, with its point at y = 0. It spans bottom 67..162, so its top edge
            // meets Up's bottom edge at 162.
            btnDpadDown.VertexList = new List<Point>() { new Point(40, 0), new Point(40 + 40, 40), new Point(40 + 40, 40 + 55), new Point(0, 40 + 55), new Point(0, 40) };
            btnDpadDown.Margin = new Thickness(86 + SubOffset, 0, 0, 47 + Offset);
            btnDpadDown.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            btnDpadDown.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
            btnDpadDown.Label = "";
            btnDpadDown.ConvertKeys[0] = Key.Down;
            Default.buttonSettings.Add(btnDpadDown);
            #endregion

            #region Diagonal Buttons
            // The diagonal triangles are 54×54 and fill the corners between the arms. Each one
            // sends two keys, so a single touch presses both directions.
            double DiagonalSize = 54;
            // Diagonals are drawn at 0.3 opacity so the four arms stay visually dominant.
            double DiagonalOpacity = 0.3;

            var btnDpadLeftUp = new ButtonSetting();
            btnDpadLeftUp.Shape = ButtonSetting.ButtonShapes.Polygon;
            // The right angle is at the bottom-right, toward the pad centre. Box: left 32..86,
            // bottom 203..257, which matches Up's top edge of 257.
            btnDpadLeftUp.VertexList = new List<Point>() { new Point(0, 0 + DiagonalSize), new Point(0 + DiagonalSize, 0), new Point(0 + DiagonalSize, 0 + DiagonalSize)  };
            btnDpadLeftUp.Margin = new Thickness(32 + SubOffset, 0, 0, 183 + Offset);
            btnDpadLeftUp.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            btnDpadLeftUp.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
            btnDpadLeftUp.Label = "";
            btnDpadLeftUp.ConvertKeys[0] = Key.Left;
            btnDpadLeftUp.ConvertKeys[1] = Key.Up;
            btnDpadLeftUp.Opacity = DiagonalOpacity;
            Default.buttonSettings.Add(btnDpadLeftUp);

            var btnDpadRightUp = new ButtonSetting();
            btnDpadRightUp.Shape = ButtonSetting.ButtonShapes.Polygon;
            // Right angle at the bottom-left. It starts at left 166, where Up's right edge ends.
            btnDpadRightUp.VertexList = new List<Point>() { new Point(0, 0), new Point(0 + DiagonalSize, 0 + DiagonalSize), new Point(0, 0 + DiagonalSize) };
            btnDpadRightUp.Margin = new Thickness(166 + SubOffset, 0, 0, 183 + Offset);
            btnDpadRightUp.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            btnDpadRightUp.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
            btnDpadRightUp.Label = "";
            btnDpadRightUp.ConvertKeys[0] = Key.Right;
            btnDpadRightUp.ConvertKeys[1] = Key.Up;
            btnDpadRightUp.Opacity = DiagonalOpacity;
            Default.buttonSettings.Add(btnDpadRightUp);

            var btnDpadRightDown = new ButtonSetting();
            btnDpadRightDown.Shape = ButtonSetting.ButtonShapes.Polygon;
            // Right angle at the top-left. Box: bottom 67..121.
            btnDpadRightDown.VertexList = new List<Point>() { new Point(0, 0), new Point(0 + DiagonalSize, 0), new Point(0, 0 + DiagonalSize) };
            btnDpadRightDown.Margin = new Thickness(166 + SubOffset, 0, 0, 47 + Offset);
            btnDpadRightDown.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            btnDpadRightDown.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
            btnDpadRightDown.Label = "";
            btnDpadRightDown.ConvertKeys[0] = Key.Right;
            btnDpadRightDown.ConvertKeys[1] = Key.Down;
            btnDpadRightDown.Opacity = DiagonalOpacity;
            Default.buttonSettings.Add(btnDpadRightDown);

            var btnDpadLeftDown = new ButtonSetting();
            btnDpadLeftDown.Shape = ButtonSetting.ButtonShapes.Polygon;
            // Right angle at the top-right. Box: left 32..86, bottom 67..121.
            btnDpadLeftDown.VertexList = new List<Point>() { new Point(0, 0), new Point(0 + DiagonalSize, 0), new Point(0 + DiagonalSize, 0 + DiagonalSize) };
            btnDpadLeftDown.Margin = new Thickness(32 + SubOffset, 0, 0, 47 + Offset);
            btnDpadLeftDown.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            btnDpadLeftDown.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
            btnDpadLeftDown.Label = "";
            btnDpadLeftDown.ConvertKeys[0] = Key.Left;
            btnDpadLeftDown.ConvertKeys[1] = Key.Down;
            btnDpadLeftDown.Opacity = DiagonalOpacity;
            Default.buttonSettings.Add(btnDpadLeftDown);


            #endregion

            var btnSpace = new ButtonSetting();
            btnSpace.Shape = ButtonSetting.ButtonShapes.Rect;
            btnSpace.Width = 80;
            btnSpace.Height = 40;
            btnSpace.CornerRadius = 5;
            // The right margin of 250 puts Space just inside the 280-wide right plate. Shift
            // mirrors it from the left edge.
            btnSpace.Margin = new Thickness(0, 0, 250, 50);
            btnSpace.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
            btnSpace.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
            btnSpace.Label = "Space";
            btnSpace.ConvertKeys[0] = Key.Space;
            Default.buttonSettings.Add(btnSpace);

            var btnShift = new ButtonSetting();
            btnShift.Shape = ButtonSetting.ButtonShapes.Rect;
            btnShift.Width = 80;
            btnShift.Height = 40;
            btnShift.CornerRadius = 5;
            btnShift.Margin = new Thickness(250, 0, 0, 50);
            btnShift.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            btnShift.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
            btnShift.Label = "Shift";
            // Sends the left Shift key specifically.
            btnShift.ConvertKeys[0] = Key.LeftShift;
            Default.buttonSettings.Add(btnShift);

            // Menu has no key in ConvertKeys. Its Attribute makes it open the menu instead.
            var btnMenu = new ButtonSetting();
            btnMenu.Shape = ButtonSetting.ButtonShapes.Rect;
            btnMenu.Attribute = ButtonAttributes.OpenMenu;
            btnMenu.Width = 80;
            btnMenu.Height = 40;
            btnMenu.CornerRadius = 5;
            // With horizontal centre alignment, only the bottom margin of 50 places it, level with
            // Space and Shift.
            btnMenu.Margin = new Thickness(0, 0, 0, 50);
            btnMenu.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
            btnMenu.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
            btnMenu.Label = "Menu";
            Default.buttonSettings.Add(btnMenu);

            // Plate buttons get a Plate attribute, a black border and 0.1 opacity, which makes
            // them faint backgrounds behind the clusters. Left plate: 270×300, flush with the
            // bottom-left corner, covering the pad (which reaches x = 221 and y = 257).
            ButtonSetting btnBasePlateLeft = new ButtonSetting();
            btnBasePlateLeft.Shape = ButtonSetting.ButtonShapes.Rect;
            btnBasePlateLeft.Attribute = ButtonAttributes.Plate;
            btnBasePlateLeft.Width = 270;
            btnBasePlateLeft.Height = 300;
            btnBasePlateLeft.CornerRadius = 5;
            btnBasePlateLeft.BorderColor = Colors.Black;
            btnBasePlateLeft.Opacity = 0.1;
            btnBasePlateLeft.Margin = new Thickness(0, 0, 0, 0);
            btnBasePlateLeft.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            btnBasePlateLeft.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
            Default.buttonSettings.Add(btnBasePlateLeft);

            ButtonSetting btnBasePlateRight = new ButtonSetting();
            btnBasePlateRight.Shape = ButtonSetting.ButtonShapes.Rect;
            btnBasePlateRight.Attribute = ButtonAttributes.Plate;
            // 280 wide, so it covers the diamond, whose left point reaches 160 + 80 = 240 from the
            // right edge.
            btnBasePlateRight.Width = 280;
            btnBasePlateRight.Height = 300;
            btnBasePlateRight.CornerRadius = 5;
            btnBasePlateRight.BorderColor = Colors.Black;
            btnBasePlateRight.Opacity = 0.1;
            btnBasePlateRight.Margin = new Thickness(0, 0, 0, 0);
            btnBasePlateRight.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
            btnBasePlateRight.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
            Default.buttonSettings.Add(btnBasePlateRight);
        }

        /// <summary>
        /// Large-button pad. Each cluster is a 300×300 square cut along both diagonals into four
        /// triangles, and it uses white buttons that turn light sky blue when pressed.
        /// </summary>
        private static void createLargeLayout()
        {
            Large.isPreset = true;
            Large.name = "ScreenGamePad_Preset_Large";
            Large.displayName = "Large";
            Large.ssImageSource = ImageUtil.ToImageSource(Properties.Resources.PresetLayoutSs_Large);

            FunctionButtons functionButtons = new FunctionButtons();
            functionButtons.addToLayout(Large);

            Color btnColor = Colors.White;
            Color btnPressColor = Colors.LightSkyBlue;

            // BtnSize is half the square's side, so every triangle is BtnSize × 2·BtnSize (150×300
            // or 300×150). OffsetX and OffsetY move the whole left square.
            double BtnSize = 150;
            double OffsetX = 0;
            double OffsetY = 0;
            var btnTriDpadLeft = new ButtonSetting();
            btnTriDpadLeft.Shape = ButtonSetting.ButtonShapes.Polygon;
            // The apex points left, with the long edge on the right side of the square. The margin
            // of BtnSize + 1 (151) moves it into the right half of the square, and the extra 1
            // leaves a hairline gap between neighbouring triangles.
            btnTriDpadLeft.VertexList = new List<Point>() { new Point(0, BtnSize), new Point(BtnSize, 0), new Point(BtnSize, BtnSize * 2) };
            btnTriDpadLeft.Margin = new Thickness(BtnSize + OffsetX + 1, 0, 0, 0 + OffsetY);
            btnTriDpadLeft.Color = btnColor;
            btnTriDpadLeft.PressedColor = btnPressColor;
            btnTriDpadLeft.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            btnTriDpadLeft.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
            // The label and key follow the triangle's position in the square (the right half),
            // which is the reverse of this variable's name.
            btnTriDpadLeft.Label = "Right";
            btnTriDpadLeft.ConvertKeys[0] = Key.Right;
            Large.buttonSettings.Add(btnTriDpadLeft);

            var btnTriDpadUp = new ButtonSetting();
            btnTriDpadUp.Shape = ButtonSetting.ButtonShapes.Polygon;
            // Apex up, with its base along the bottom. It sits flush at the bottom-left, in the
            // lower half of the square.
            btnTriDpadUp.VertexList = new List<Point>() { new Point(BtnSize, 0), new Point(BtnSize * 2, BtnSize), new Point(0, BtnSize) };
            btnTriDpadUp.Margin = new Thickness(0 + OffsetX, 0, 0, 0 + OffsetY);
            btnTriDpadUp.Color = btnColor;
            btnTriDpadUp.PressedColor = btnPressColor;
            btnTriDpadUp.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            btnTriDpadUp.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
            btnTriDpadUp.Label = "Down";
            btnTriDpadUp.ConvertKeys[0] = Key.Down;
            Large.buttonSettings.Add(btnTriDpadUp);

            var btnTriDpadRight = new ButtonSetting();
            btnTriDpadRight.Shape = ButtonSetting.ButtonShapes.Polygon;
            // Apex right, with its long edge on the left side of the square.
            btnTriDpadRight.VertexList = new List<Point>() { new Point(0, 0), new Point(BtnSize, BtnSize), new Point(0, BtnSize * 2) };
            btnTriDpadRight.Margin = new Thickness(0 + OffsetX, 0, 0, 0 + OffsetY);
            btnTriDpadRight.Color = btnColor;
            btnTriDpadRight.PressedColor = btnPressColor;
            btnTriDpadRight.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            btnTriDpadRight.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
            btnTriDpadRight.Label = "Left";
            btnTriDpadRight.ConvertKeys[0] = Key.Left;
            Large.buttonSettings.Add(btnTriDpadRight);

            var btnTriDpadDown = new ButtonSetting();
            btnTriDpadDown.Shape = ButtonSetting.ButtonShapes.Polygon;
            // Apex down, with its base at the top. The bottom margin of BtnSize + 1 lifts it into
            // the upper half of the square.
            btnTriDpadDown.VertexList = new List<Point>() { new Point(0, 0), new Point(BtnSize * 2, 0), new Point(BtnSize, BtnSize) };
            btnTriDpadDown.Margin = new Thickness(0 + OffsetX, 0, 0, BtnSize + OffsetY + 1);
            btnTriDpadDown.Color = btnColor;
            btnTriDpadDown.PressedColor = btnPressColor;
            btnTriDpadDown.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            btnTriDpadDown.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
            btnTriDpadDown.Label = "Up";
            btnTriDpadDown.ConvertKeys[0] = Key.Up;
            Large.buttonSettings.Add(btnTriDpadDown);

            // BtnOffsetX and BtnOffsetY move the right square as a unit, the same way OffsetX and
            // OffsetY move the left one.
            double BtnOffsetX = 0;
            double BtnOffsetY = 0;

            var btnTriAbxyRight = new ButtonSetting();
            btnTriAbxyRight.Shape = ButtonSetting.ButtonShapes.Polygon;
            // Same four triangles as the left square, but measured from the right edge. Here the
            // extra BtnSize + 1 goes into the right margin, so the triangle shifted inward (the
            // left-hand one) carries it.
            btnTriAbxyRight.VertexList = new List<Point>() { new Point(0, BtnSize), new Point(BtnSize, 0), new Point(BtnSize, BtnSize * 2) };
            btnTriAbxyRight.Margin = new Thickness(0, 0, 0 + BtnOffsetX, 0 + BtnOffsetY);
            btnTriAbxyRight.Color = btnColor;
            btnTriAbxyRight.PressedColor = btnPressColor;
            btnTriAbxyRight.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
            btnTriAbxyRight.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
            btnTriAbxyRight.Label = "X";
            btnTriAbxyRight.ConvertKeys[0] = Key.X;
            Large.buttonSettings.Add(btnTriAbxyRight);

            var btnTriAbxyUp = new ButtonSetting();
            btnTriAbxyUp.Shape = ButtonSetting.ButtonShapes.Polygon;
            btnTriAbxyUp.VertexList = new List<Point>() { new Point(BtnSize, 0), new Point(BtnSize * 2, BtnSize), new Point(0, BtnSize) };
            btnTriAbxyUp.Margin = new Thickness(0, 0, 0 + BtnOffsetX, 0 + BtnOffsetY);
            btnTriAbxyUp.Color = btnColor;
            btnTriAbxyUp.PressedColor = btnPressColor;
            btnTriAbxyUp.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
            btnTriAbxyUp.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
            btnTriAbxyUp.Label = "Z";
            btnTriAbxyUp.ConvertKeys[0] = Key.Z;
            Large.buttonSettings.Add(btnTriAbxyUp);

            var btnTriAbxyLeft = new ButtonSetting();
            btnTriAbxyLeft.Shape = ButtonSetting.ButtonShapes.Polygon;
            btnTriAbxyLeft.VertexList = new List<Point>() { new Point(0, 0), new Point(BtnSize, BtnSize), new Point(0, BtnSize * 2) };
            btnTriAbxyLeft.Margin = new Thickness(0, 0, BtnSize + BtnOffsetX + 1, 0 + BtnOffsetY);
            btnTriAbxyLeft.Color = btnColor;
            btnTriAbxyLeft.PressedColor = btnPressColor;
            btnTriAbxyLeft.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
            btnTriAbxyLeft.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
            btnTriAbxyLeft.Label = "A";
            btnTriAbxyLeft.ConvertKeys[0] = Key.A;
            Large.buttonSettings.Add(btnTriAbxyLeft);

            var btnTriAbxyDown = new ButtonSetting();
            btnTriAbxyDown.Shape = ButtonSetting.ButtonShapes.Polygon;
            btnTriAbxyDown.VertexList = new List<Point>() { new Point(0, 0), new Point(BtnSize * 2, 0), new Point(BtnSize, BtnSize) };
            btnTriAbxyDown.Margin = new Thickness(0, 0, 0 + BtnOffsetX, BtnSize + BtnOffsetY + 1);
            btnTriAbxyDown.Color = btnColor;
            btnTriAbxyDown.PressedColor = btnPressColor;
            btnTriAbxyDown.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
            btnTriAbxyDown.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
            btnTriAbxyDown.Label = "S";
            btnTriAbxyDown.ConvertKeys[0] = Key.S;
            Large.buttonSettings.Add(btnTriAbxyDown);



            // Large has no Space, Shift or plate buttons. Menu is the only centre button.
            var btnMenu = new ButtonSetting();
            btnMenu.Shape = ButtonSetting.ButtonShapes.Rect;
            btnMenu.Attribute = ButtonAttributes.OpenMenu;
            btnMenu.Width = 80;
            btnMenu.Height = 40;
            btnMenu.CornerRadius = 5;
            btnMenu.Margin = new Thickness(0, 0, 0, 50);
            btnMenu.Color = btnColor;
            btnMenu.PressedColor = btnPressColor;
            btnMenu.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
            btnMenu.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
            btnMenu.Label = "Menu";
            Large.buttonSettings.Add(btnMenu);
        }

        /// <summary>
        /// Fighting-game pad. It has an eight-way pad of rotated triangles with a centre disc, a
        /// six-button block (A/S/D over Z/X/C), plates, and Space/Shift/Menu.
        /// </summary>
        private static void createFightingGameLayout()
        {
            FightingGame.isPreset = true;
            FightingGame.name = "ScreenGamePad_Preset_FightingGame";
            FightingGame.displayName = "Fighting Game";
            FightingGame.ssImageSource = ImageUtil.ToImageSource(Properties.Resources.PresetLayoutSs_FightingGame);

            FunctionButtons functionButtons = new FunctionButtons();
            functionButtons.addToLayout(FightingGame);

            // Both offsets are added to every pad margin. -0 equals 0, so only BtnOffset (-30)
            // changes anything, moving the pad 30 to the left.
            double BtnSubOffset = -0;
            double BtnOffset = -30;

            #region Dpad

            var btnDpadUp = new ButtonSetting();
            btnDpadUp.Shape = ButtonSetting.ButtonShapes.Polygon;
            // All eight pad triangles share this 100×120 shape. The direction each one faces comes
            // only from Angle, with 0 for Up and 45 more for each step clockwise.
            btnDpadUp.VertexList = new List<Point>() { new Point(0, 0), new Point(100, 0), new Point(50, 120) };
            // Up is at left 97, bottom 171. The other margins below place the eight triangles in a
            // ring around the point where the centre disc sits.
            btnDpadUp.Margin = new Thickness(127 + BtnOffset, 0, 0, 171 + BtnSubOffset);
            btnDpadUp.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            btnDpadUp.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
            btnDpadUp.Label = "";
            btnDpadUp.ConvertKeys[0] = Key.Up;
            FightingGame.buttonSettings.Add(btnDpadUp);

            var btnDpadRightUp = new ButtonSetting();
            btnDpadRightUp.Shape = ButtonSetting.ButtonShapes.Polygon;
            btnDpadRightUp.VertexList = new List<Point>() { new Point(0, 0), new Point(100, 0), new Point(50, 120) };
            btnDpadRightUp.Margin = new Thickness(169 + BtnOffset, 0, 0, 153 + BtnSubOffset);
            btnDpadRightUp.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            btnDpadRightUp.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
            btnDpadRightUp.Label = "";
            btnDpadRightUp.Angle = 45;
            btnDpadRightUp.ConvertKeys[0] = Key.Right;
            btnDpadRightUp.ConvertKeys[1] = Key.Up;
            FightingGame.buttonSettings.Add(btnDpadRightUp);

            var btnDpadRight = new ButtonSetting();
            btnDpadRight.Shape = ButtonSetting.ButtonShapes.Polygon;
            btnDpadRight.VertexList = new List<Point>() { new Point(0, 0), new Point(100, 0), new Point(50, 120) };
            btnDpadRight.Margin = new Thickness(187 + BtnOffset, 0, 0, 111 + BtnSubOffset);
            btnDpadRight.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            btnDpadRight.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
            btnDpadRight.Label = "";
            btnDpadRight.Angle = 90;
            btnDpadRight.ConvertKeys[0] = Key.Right;
            FightingGame.buttonSettings.Add(btnDpadRight);

            var btnDpadRightDown = new ButtonSetting();
            btnDpadRightDown.Shape = ButtonSetting.ButtonShapes.Polygon;
            btnDpadRightDown.VertexList = new List<Point>() { new Point(0, 0), new Point(100, 0), new Point(50, 120) };
            btnDpadRightDown.Margin = new Thickness(169 + BtnOffset, 0, 0, 69 + BtnSubOffset);
            btnDpadRightDown.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            btnDpadRightDown.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
            btnDpadRightDown.Label = "";
            btnDpadRightDown.Angle = 135;
            btnDpadRightDown.ConvertKeys[0] = Key.Right;
            btnDpadRightDown.ConvertKeys[1] = Key.Down;
            FightingGame.buttonSettings.Add(btnDpadRightDown);

            var btnDpadDown = new ButtonSetting();
            btnDpadDown.Shape = ButtonSetting.ButtonShapes.Polygon;
            btnDpadDown.VertexList = new List<Point>() { new Point(0, 0), new Point(100, 0), new Point(50, 120) };
            btnDpadDown.Margin = new Thickness(127 + BtnOffset, 0, 0, 51 + BtnSubOffset);
            btnDpadDown.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            btnDpadDown.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
            btnDpadDown.Label = "";
            btnDpadDown.Angle = 180;
            btnDpadDown.ConvertKeys[0] = Key.Down;
            FightingGame.buttonSettings.Add(btnDpadDown);

            var btnDpadLeftDown = new ButtonSetting();
            btnDpadLeftDown.Shape = ButtonSetting.ButtonShapes.Polygon;
            btnDpadLeftDown.VertexList = new List<Point>() { new Point(0, 0), new Point(100, 0), new Point(50, 120) };
            btnDpadLeftDown.Margin = new Thickness(85 + BtnOffset, 0, 0, 69 + BtnSubOffset);
            btnDpadLeftDown.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            btnDpadLeftDown.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
            btnDpadLeftDown.Label = "";
            btnDpadLeftDown.Angle = 225;
            btnDpadLeftDown.ConvertKeys[0] = Key.Left;
            btnDpadLeftDown.ConvertKeys[1] = Key.Down;
            FightingGame.buttonSettings.Add(btnDpadLeftDown);

            var btnDpadLeft = new ButtonSetting();
            btnDpadLeft.Shape = ButtonSetting.ButtonShapes.Polygon;
            btnDpadLeft.VertexList = new List<Point>() { new Point(0, 0), new Point(100, 0), new Point(50, 120) };
            btnDpadLeft.Margin = new Thickness(67 + BtnOffset, 0, 0, 111 + BtnSubOffset);
            btnDpadLeft.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            btnDpadLeft.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
            btnDpadLeft.Label = "";
            btnDpadLeft.Angle = 270;
            btnDpadLeft.ConvertKeys[0] = Key.Left;
            FightingGame.buttonSettings.Add(btnDpadLeft);

            var btnDpadLeftUp = new ButtonSetting();
            btnDpadLeftUp.Shape = ButtonSetting.ButtonShapes.Polygon;
            btnDpadLeftUp.VertexList = new List<Point>() { new Point(0, 0), new Point(100, 0), new Point(50, 120) };
            btnDpadLeftUp.Margin = new Thickness(84 + BtnOffset, 0, 0, 154 + BtnSubOffset);
            btnDpadLeftUp.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            btnDpadLeftUp.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
            btnDpadLeftUp.Label = "";
            btnDpadLeftUp.Angle = 315;
            btnDpadLeftUp.ConvertKeys[0] = Key.Left;
            btnDpadLeftUp.ConvertKeys[1] = Key.Up;
            FightingGame.buttonSettings.Add(btnDpadLeftUp);

            // The centre disc is 70×70 at left 112, bottom 137, inside the ring. It sends Left and
            // Up together, the same keys as the 315° triangle.
            var btnDpad16Way = new ButtonSetting();
            btnDpad16Way.Shape = ButtonSetting.ButtonShapes.Circle;
            btnDpad16Way.Width = 70;
            btnDpad16Way.Height = 70;
            // The disc is drawn fully opaque and turns white when pressed.
            btnDpad16Way.PressedColor = Colors.White;
            btnDpad16Way.Margin = new Thickness(142 + BtnOffset, 0, 0, 137 + BtnSubOffset);
            btnDpad16Way.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            btnDpad16Way.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
            btnDpad16Way.Opacity = 1;
            btnDpad16Way.Label = "";
            btnDpad16Way.Angle = 315;
            btnDpad16Way.ConvertKeys[0] = Key.Left;
            btnDpad16Way.ConvertKeys[1] = Key.Up;
            FightingGame.buttonSettings.Add(btnDpad16Way);

            #endregion 

            // BtnOffsetX is added to the right margins and BtnOffsetY to the bottom margins below.
            // Each one moves the six buttons 10 toward the right edge or the bottom edge.
            double BtnOffsetX = -10;
            double BtnOffsetY = -10;

            var btnA = new ButtonSetting();
            btnA.Shape = ButtonSetting.ButtonShapes.Circle;
            // Top row, from the left: A, S, D. The right margins are -10 + 214 = 204, 144 and 54,
            // and each row steps up to the right, with bottoms 125, 179 and 211.
            btnA.Margin = new Thickness(0, 0, BtnOffsetX + 140 + 64 + 10, 135 + BtnOffsetY);
            btnA.Width = 80;
            btnA.Height = 80;
            btnA.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
            btnA.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
            btnA.Label = "A";
            btnA.ConvertKeys[0] = Key.A;
            FightingGame.buttonSettings.Add(btnA);

            var btnS = new ButtonSetting();
            btnS.Shape = ButtonSetting.ButtonShapes.Circle;
            btnS.Margin = new Thickness(0, 0, BtnOffsetX + 70 + 64 + 10, 189 + BtnOffsetY);
            btnS.Width = 80;
            btnS.Height = 80;
            btnS.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
            btnS.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
            btnS.Label = "S";
            btnS.ConvertKeys[0] = Key.S;
            FightingGame.buttonSettings.Add(btnS);

            var btnD = new ButtonSetting();
            btnD.Shape = ButtonSetting.ButtonShapes.Circle;
            btnD.Margin = new Thickness(0, 0, BtnOffsetX + 0 + 64, 221 + BtnOffsetY);
            btnD.Width = 80;
            btnD.Height = 80;
            btnD.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
            btnD.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
            btnD.Label = "D";
            btnD.ConvertKeys[0] = Key.D;
            FightingGame.buttonSettings.Add(btnD);

            var btnZ = new ButtonSetting();
            btnZ.Shape = ButtonSetting.ButtonShapes.Circle;
            // Bottom row: Z, X, C. The right margins are 165, 95 and 12, and the bottoms are 42,
            // 94 and 126.
            btnZ.Margin = new Thickness(0, 0, BtnOffsetX + 140 + 35, 52 + BtnOffsetY);
            btnZ.Width = 80;
            btnZ.Height = 80;
            btnZ.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
            btnZ.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
            btnZ.Label = "Z";
            btnZ.ConvertKeys[0] = Key.Z;
            FightingGame.buttonSettings.Add(btnZ);

            var btnX = new ButtonSetting();
            btnX.Shape = ButtonSetting.ButtonShapes.Circle;
            btnX.Margin = new Thickness(0, 0, BtnOffsetX + 70 + 35, 104 + BtnOffsetY);
            btnX.Width = 80;
            btnX.Height = 80;
            btnX.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
            btnX.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
            btnX.Label = "X";
            btnX.ConvertKeys[0] = Key.X;
            FightingGame.buttonSettings.Add(btnX);

            var btnC = new ButtonSetting();
            btnC.Shape = ButtonSetting.ButtonShapes.Circle;
            btnC.Margin = new Thickness(0, 0, BtnOffsetX + 0 + 22, 136 + BtnOffsetY);
            btnC.Width = 80;
            btnC.Height = 80;
            btnC.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
            btnC.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
            btnC.Label = "C";
            btnC.ConvertKeys[0] = Key.C;
            FightingGame.buttonSettings.Add(btnC);

            // The left plate is 290×310 and sits behind the pad. The right plate below is 310
            // wide, behind the six buttons.
            ButtonSetting btnBasePlateLeft = new ButtonSetting();
            btnBasePlateLeft.Shape = ButtonSetting.ButtonShapes.Rect;
            btnBasePlateLeft.Attribute = ButtonAttributes.Plate;
            btnBasePlateLeft.Width = 290;
            btnBasePlateLeft.Height = 310;
            btnBasePlateLeft.CornerRadius = 5;
            btnBasePlateLeft.BorderColor = Colors.Black;
            btnBasePlateLeft.Opacity = 0.1;
            btnBasePlateLeft.Margin = new Thickness(0, 0, 0, 0);
            btnBasePlateLeft.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            btnBasePlateLeft.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
            FightingGame.buttonSettings.Add(btnBasePlateLeft);

            ButtonSetting btnBasePlateRight = new ButtonSetting();
            btnBasePlateRight.Shape = ButtonSetting.ButtonShapes.Rect;
            btnBasePlateRight.Attribute = ButtonAttributes.Plate;
            btnBasePlateRight.Width = 310;
            btnBasePlateRight.Height = 310;
            btnBasePlateRight.CornerRadius = 5;
            btnBasePlateRight.BorderColor = Colors.Black;
            btnBasePlateRight.Opacity = 0.1;
            btnBasePlateRight.Margin = new Thickness(0, 0, 0, 0);
            btnBasePlateRight.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
            btnBasePlateRight.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
            FightingGame.buttonSettings.Add(btnBasePlateRight);

            var btnSpace = new ButtonSetting();
            btnSpace.Shape = ButtonSetting.ButtonShapes.Rect;
            btnSpace.Width = 80;
            btnSpace.Height = 40;
            btnSpace.CornerRadius = 5;
            // Space and Shift sit 290 in from each side, just past the plates. Shift is the left
            // one, Space the right one.
            btnSpace.Margin = new Thickness(0, 0, 290, 50);
            btnSpace.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
            btnSpace.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
            btnSpace.Label = "Space";
            btnSpace.ConvertKeys[0] = Key.Space;
            FightingGame.buttonSettings.Add(btnSpace);

            var btnShift = new ButtonSetting();
            btnShift.Shape = ButtonSetting.ButtonShapes.Rect;
            btnShift.Width = 80;
            btnShift.Height = 40;
            btnShift.CornerRadius = 5;
            btnShift.Margin = new Thickness(290, 0, 0, 50);
            btnShift.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            btnShift.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
            btnShift.Label = "Shift";
            btnShift.ConvertKeys[0] = Key.LeftShift;
            FightingGame.buttonSettings.Add(btnShift);

            var btnMenu = new ButtonSetting();
            btnMenu.Shape = ButtonSetting.ButtonShapes.Rect;
            btnMenu.Attribute = ButtonAttributes.OpenMenu;
            btnMenu.Width = 80;
            btnMenu.Height = 40;
            btnMenu.CornerRadius = 5;
            btnMenu.Margin = new Thickness(0, 0, 0, 50);
            btnMenu.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
            btnMenu.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
            btnMenu.Label = "Menu";
            FightingGame.buttonSettings.Add(btnMenu);
        }

        /// <summary>
        /// Builds the five top-left control buttons (minimise, scale down, scale up, previous
        /// layout, next layout). Every call to addToLayout adds the same five objects held by this
        /// instance.
        /// </summary>
        private class FunctionButtons
        {
            private double functionBtnWidth = 40;
            private double functionBtnHeight = 40;
            private double functionBtnMargin = 5;
            /// <summary>
            /// The buttons form a row starting 20 from the top-left corner. Each is 40 wide with a
            /// gap of 5, so the k-th button's left margin is 20 + 45·k: 20, 65, 110, 155, 200.
            /// </summary>
            private double functionBtnTopLeftMargin = 20;

            private ButtonSetting functionButton_Minimize = new ButtonSetting();
            private ButtonSetting functionButton_ScaleDown = new ButtonSetting();
            private ButtonSetting functionButton_ScaleUp = new ButtonSetting();
            private ButtonSetting functionButton_PrevLayout = new ButtonSetting();
            private ButtonSetting functionButton_NextLayout = new ButtonSetting();

            public FunctionButtons()
            {
                functionButton_Minimize.Shape = ButtonSetting.ButtonShapes.Rect;
                // These buttons press no keys. Their Attribute selects the control function.
                functionButton_Minimize.Attribute = ButtonAttributes.Minimize;
                functionButton_Minimize.Width = functionBtnWidth;
                functionButton_Minimize.Height = functionBtnHeight;
                functionButton_Minimize.CornerRadius = 5;
                functionButton_Minimize.Margin = new Thickness(functionBtnTopLeftMargin, functionBtnTopLeftMargin, 0, 0);
                functionButton_Minimize.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                functionButton_Minimize.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                functionButton_Minimize.Label = "▼";
                functionButton_Minimize.LabelFontSize = 20;
                functionButton_Minimize.LabelFontWeight = FontWeights.Bold;

                functionButton_ScaleDown.Shape = ButtonSetting.ButtonShapes.Rect;
                functionButton_ScaleDown.Attribute = ButtonAttributes.ScaleDown;
                functionButton_ScaleDown.Width = functionBtnWidth;
                functionButton_ScaleDown.Height = functionBtnHeight;
                functionButton_ScaleDown.CornerRadius = 5;
                functionButton_ScaleDown.Margin = new Thickness(functionBtnTopLeftMargin + (functionBtnWidth * 1) + (functionBtnMargin * 1), functionBtnTopLeftMargin, 0, 0);
                functionButton_ScaleDown.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                functionButton_ScaleDown.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                functionButton_ScaleDown.Label = "－";
                functionButton_ScaleDown.LabelFontSize = 20;
                functionButton_ScaleDown.LabelFontWeight = FontWeights.Bold;

                functionButton_ScaleUp.Shape = ButtonSetting.ButtonShapes.Rect;
                functionButton_ScaleUp.Attribute = ButtonAttributes.ScaleUp;
                functionButton_ScaleUp.Width = functionBtnWidth;
                functionButton_ScaleUp.Height = functionBtnHeight;
                functionButton_ScaleUp.CornerRadius = 5;
                functionButton_ScaleUp.Margin = new Thickness(functionBtnTopLeftMargin + (functionBtnWidth * 2) + (functionBtnMargin * 2), functionBtnTopLeftMargin, 0, 0);
                functionButton_ScaleUp.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                functionButton_ScaleUp.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                functionButton_ScaleUp.Label = "＋";
                functionButton_ScaleUp.LabelFontSize = 20;
                functionButton_ScaleUp.LabelFontWeight = FontWeights.Bold;

                functionButton_PrevLayout.Shape = ButtonSetting.ButtonShapes.Rect;
                functionButton_PrevLayout.Attribute = ButtonAttributes.OpenPrevLayout;
                functionButton_PrevLayout.Width = functionBtnWidth;
                functionButton_PrevLayout.Height = functionBtnHeight;
                functionButton_PrevLayout.CornerRadius = 5;
                functionButton_PrevLayout.Margin = new Thickness(functionBtnTopLeftMargin + (functionBtnWidth * 3) + (functionBtnMargin * 3), functionBtnTopLeftMargin, 0, 0);
                functionButton_PrevLayout.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                functionButton_PrevLayout.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                functionButton_PrevLayout.Label = "←";
                functionButton_PrevLayout.LabelFontSize = 20;
                functionButton_PrevLayout.LabelFontWeight = FontWeights.Bold;

                functionButton_NextLayout.Shape = ButtonSetting.ButtonShapes.Rect;
                functionButton_NextLayout.Attribute = ButtonAttributes.OpenNextLayout;
                functionButton_NextLayout.Width = functionBtnWidth;
                functionButton_NextLayout.Height = functionBtnHeight;
                functionButton_NextLayout.CornerRadius = 5;
                functionButton_NextLayout.Margin = new Thickness(functionBtnTopLeftMargin + (functionBtnWidth * 4) + (functionBtnMargin * 4), functionBtnTopLeftMargin, 0, 0);
                functionButton_NextLayout.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                functionButton_NextLayout.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                functionButton_NextLayout.Label = "→";
                functionButton_NextLayout.LabelFontSize = 20;
                functionButton_NextLayout.LabelFontWeight = FontWeights.Bold;
            }

            /// <summary>
            /// Appends the five buttons to the end of the layout's current list. Each preset calls
            /// this before adding its own buttons, so the function buttons come first. Calling it
            /// twice adds the same objects twice.
            /// </summary>
            public void addToLayout(LayoutSetting layoutSetting)
            {
                layoutSetting.buttonSettings.Add(functionButton_Minimize);
                layoutSetting.buttonSettings.Add(functionButton_ScaleDown);
                layoutSetting.buttonSettings.Add(functionButton_ScaleUp);
                // Next is added before Prev, so in the list order Next comes first. The on-screen
                // order comes from the margins, where Prev (155) is left of Next (200).
                layoutSetting.buttonSettings.Add(functionButton_NextLayout);
                layoutSetting.buttonSettings.Add(functionButton_PrevLayout);
            }
        }
    }
}
