/*
 * Fills the static attribute arrays of Resource.Styleable with integer resource ids, one array per
 * named group, then asks the runtime resource manager to update id values. The static constructor
 * runs once, before Styleable is first used, so every array is assigned before any caller reads
 * one. Within each array the values run in ascending order, and many ids appear in more than one
 * array.
 */
using Android.Graphics;

namespace Skeleton.Mobile.TeldaNex.Droid {

    public partial class Resource {

        public partial class Styleable {
            
            /// <summary>
            /// Every array is assigned first and UpdateIdValues is called last, so that call runs
            /// only after the full set of arrays exists.
            /// </summary>
            static Styleable()
            {
                // Holds 29 ids: 2130772004, then 2130772006 through 2130772032 with no gaps, then
                // 2130772107. Code that reads an attribute by its position in an array depends on
                // this order, so inserting or removing a value shifts every later position.
                ActionBar = new int[] {
                        2130772004,
                        2130772006,
                        2130772007,
                        2130772008,
                        2130772009,
                        2130772010,
                        2130772011,
                        2130772012,
                        2130772013,
                        2130772014,
                        2130772015,
                        2130772016,
                        2130772017,
                        2130772018,
                        2130772019,
                        2130772020,
                        2130772021,
                        2130772022,
                        2130772023,
                        2130772024,
                        2130772025,
                        2130772026,
                        2130772027,
                        2130772028,
                        2130772029,
                        2130772030,
                        2130772031,
                        2130772032,
                        2130772107};
                
                // Holds the single id 16842931, which also opens LinearLayoutCompat_Layout and
                // CoordinatorLayout_Layout.
                ActionBarLayout = new int[] {
                        16842931};
                
                // Holds the single id 16843071, which is also the first entry of CardView and
                // MediaRouteButton.
                ActionMenuItemView = new int[] {
                        16843071};
                
                // Holds 6 ids. The first five also appear in ActionBar, and 2130772033 comes right
                // after ActionBar's consecutive run.
                ActionMode = new int[] {
                        2130772004,
                        2130772010,
                        2130772011,
                        2130772015,
                        2130772017,
                        2130772033};
                
                // Holds 2 consecutive ids, 2130772034 and 2130772035.
                ActivityChooserView = new int[] {
                        2130772034,
                        2130772035};
                
                // Holds 8 ids: 16842994, which TabItem and ViewStubCompat also contain, followed
                // by the run 2130772036 to 2130772042.
                AlertDialog = new int[] {
                        16842994,
                        2130772036,
                        2130772037,
                        2130772038,
                        2130772039,
                        2130772040,
                        2130772041,
                        2130772042};
                
                // Holds 6 ids, the same values in the same order as StateListDrawable.
                AnimatedStateListDrawableCompat = new int[] {
                        16843036,
                        16843156,
                        16843157,
                        16843158,
                        16843532,
                        16843533};
                
                // Holds 2 ids. 16843161 is shared with AnimatedStateListDrawableTransition and
                // StateListDrawableItem.
                AnimatedStateListDrawableItem = new int[] {
                        16842960,
                        16843161};
                
                // Holds 4 ids: 16843161, then 16843849 to 16843851 in sequence.
                AnimatedStateListDrawableTransition = new int[] {
                        16843161,
                        16843849,
                        16843850,
                        16843851};
                
                // Holds 6 ids. 16842964 is also in NavigationView and ViewBackgroundHelper, and
                // 2130772031 recurs in ActionBar, BottomNavigationView, FloatingActionButton,
                // NavigationView and SnackbarLayout.
                AppBarLayout = new int[] {
                        16842964,
                        16843919,
                        16844096,
                        2130772031,
                        2130772287,
                        2130772288};
                
                // Holds 4 consecutive ids, 2130772289 to 2130772292, which continue right after
                // AppBarLayout's last value, 2130772288.
                AppBarLayoutStates = new int[] {
                        2130772289,
                        2130772290,
                        2130772291,
                        2130772292};
                
                // Holds 2 ids, 2130772293 and 2130772294, which continue the same sequence.
                AppBarLayout_Layout = new int[] {
                        2130772293,
                        2130772294};
                
                // Holds 4 ids: 16843033, then 2130772043 to 2130772045.
                AppCompatImageView = new int[] {
                        16843033,
                        2130772043,
                        2130772044,
                        2130772045};
                
                // Holds 4 ids. 16843074 is also in SwitchCompat, and the others run from
                // 2130772046 to 2130772048.
                AppCompatSeekBar = new int[] {
                        16843074,
                        2130772046,
                        2130772047,
                        2130772048};
                
                // Holds 7 ids. 16842804 also heads AppCompatTextView, Chip and ThemeEnforcement.
                AppCompatTextHelper = new int[] {
                        16842804,
                        16843117,
                        16843118,
                        16843119,
                        16843120,
                        16843666,
                        16843667};
                
                // Holds 11 ids: 16842804 and the run 2130772049 to 2130772058. 2130772049 and
                // 2130772055 reappear at the end of TextAppearance.
                AppCompatTextView = new int[] {
                        16842804,
                        2130772049,
                        2130772050,
                        2130772051,
                        2130772052,
                        2130772053,
                        2130772054,
                        2130772055,
                        2130772056,
                        2130772057,
                        2130772058};
                
                // Holds 121 ids: 16842839 and 16842926, then every value from 2130772059 through
                // 2130772177. 16842926 is shared with MenuView, and 2130772107 with ActionBar.
                AppCompatTheme = new int[] {
                        16842839,
                        16842926,
                        2130772059,
                        2130772060,
                        2130772061,
                        2130772062,
                        2130772063,
                        2130772064,
                        2130772065,
                        2130772066,
                        2130772067,
                        2130772068,
                        2130772069,
                        2130772070,
                        2130772071,
                        2130772072,
                        2130772073,
                        2130772074,
                        2130772075,
                        2130772076,
                        2130772077,
                        2130772078,
                        2130772079,
                        2130772080,
                        2130772081,
                        2130772082,
                        2130772083,
                        2130772084,
                        2130772085,
                        2130772086,
                        2130772087,
                        2130772088,
                        2130772089,
                        2130772090,
                        2130772091,
                        2130772092,
                        2130772093,
                        2130772094,
                        2130772095,
                        2130772096,
                        2130772097,
                        2130772098,
                        2130772099,
                        2130772100,
                        2130772101,
                        2130772102,
                        2130772103,
                        2130772104,
                        2130772105,
                        2130772106,
                        2130772107,
                        2130772108,
                        2130772109,
                        2130772110,
                        2130772111,
                        2130772112,
                        2130772113,
                        2130772114,
                        2130772115,
                        2130772116,
                        2130772117,
                        2130772118,
                        2130772119,
                        2130772120,
                        2130772121,
                        2130772122,
                        2130772123,
                        2130772124,
                        2130772125,
                        2130772126,
                        2130772127,
                        2130772128,
                        2130772129,
                        2130772130,
                        2130772131,
                        2130772132,
                        2130772133,
                        2130772134,
                        2130772135,
                        2130772136,
                        2130772137,
                        2130772138,
                        2130772139,
                        2130772140,
                        2130772141,
                        2130772142,
                        2130772143,
                        2130772144,
                        2130772145,
                        2130772146,
                        2130772147,
                        2130772148,
                        2130772149,
                        2130772150,
                        2130772151,
                        2130772152,
                        2130772153,
                        2130772154,
                        2130772155,
                        2130772156,
                        2130772157,
                        2130772158,
                        2130772159,
                        2130772160,
                        2130772161,
                        2130772162,
                        2130772163,
                        2130772164,
                        2130772165,
                        2130772166,
                        2130772167,
                        2130772168,
                        2130772169,
                        2130772170,
                        2130772171,
                        2130772172,
                        2130772173,
                        2130772174,
                        2130772175,
                        2130772176,
                        2130772177};
                
                // Holds 6 ids. 2130772252 also occurs in FloatingActionButton, MaterialButton and
                // ViewBackgroundHelper.
                BottomAppBar = new int[] {
                        2130772252,
                        2130772295,
                        2130772296,
                        2130772297,
                        2130772298,
                        2130772299};
                
                // Holds 10 ids. The last four, 2130772372 to 2130772375, are also in
                // NavigationView.
                BottomNavigationView = new int[] {
                        2130772031,
                        2130772300,
                        2130772301,
                        2130772302,
                        2130772303,
                        2130772304,
                        2130772372,
                        2130772373,
                        2130772374,
                        2130772375};
                
                // Holds 4 consecutive ids, 2130772305 to 2130772308.
                BottomSheetBehavior_Layout = new int[] {
                        2130772305,
                        2130772306,
                        2130772307,
                        2130772308};
                
                // Holds the single id 2130772178, one past the last value of AppCompatTheme.
                ButtonBarLayout = new int[] {
                        2130772178};
                
                // Holds 13 ids: 16843071 and 16843072, then 2130771992 to 2130772002 with no gaps.
                CardView = new int[] {
                        16843071,
                        16843072,
                        2130771992,
                        2130771993,
                        2130771994,
                        2130771995,
                        2130771996,
                        2130771997,
                        2130771998,
                        2130771999,
                        2130772000,
                        2130772001,
                        2130772002};
                
                // Holds 34 ids: five values from 16842804 to 16843237, then 2130772212,
                // 2130772263, 2130772267 and 2130772269, then the run 2130772309 to 2130772333.
                Chip = new int[] {
                        16842804,
                        16842923,
                        16843039,
                        16843087,
                        16843237,
                        2130772212,
                        2130772263,
                        2130772267,
                        2130772269,
                        2130772309,
                        2130772310,
                        2130772311,
                        2130772312,
                        2130772313,
                        2130772314,
                        2130772315,
                        2130772316,
                        2130772317,
                        2130772318,
                        2130772319,
                        2130772320,
                        2130772321,
                        2130772322,
                        2130772323,
                        2130772324,
                        2130772325,
                        2130772326,
                        2130772327,
                        2130772328,
                        2130772329,
                        2130772330,
                        2130772331,
                        2130772332,
                        2130772333};
                
                // Holds 6 consecutive ids, 2130772334 to 2130772339, which continue Chip's final
                // run.
                ChipGroup = new int[] {
                        2130772334,
                        2130772335,
                        2130772336,
                        2130772337,
                        2130772338,
                        2130772339};
                
                // Holds 16 ids: 2130772006, which is shared with ActionBar and Toolbar, then
                // 2130772340 to 2130772354.
                CollapsingToolbarLayout = new int[] {
                        2130772006,
                        2130772340,
                        2130772341,
                        2130772342,
                        2130772343,
                        2130772344,
                        2130772345,
                        2130772346,
                        2130772347,
                        2130772348,
                        2130772349,
                        2130772350,
                        2130772351,
                        2130772352,
                        2130772353,
                        2130772354};
                
                // Holds 2 ids, 2130772355 and 2130772356, which follow CollapsingToolbarLayout's
                // last value.
                CollapsingToolbarLayout_Layout = new int[] {
                        2130772355,
                        2130772356};
                
                // Holds 3 ids. 16843173 also opens GradientColorItem, and 2130772447 sits just
                // before the first value of FontFamily.
                ColorStateListItem = new int[] {
                        16843173,
                        16843551,
                        2130772447};
                
                // Holds 3 ids: 16843015, then 2130772179 and 2130772180.
                CompoundButton = new int[] {
                        16843015,
                        2130772179,
                        2130772180};
                
                // Holds 2 ids, 2130772439 and 2130772440.
                CoordinatorLayout = new int[] {
                        2130772439,
                        2130772440};
                
                // Holds 7 ids: 16842931, then 2130772441 to 2130772446, which continue
                // CoordinatorLayout's pair.
                CoordinatorLayout_Layout = new int[] {
                        16842931,
                        2130772441,
                        2130772442,
                        2130772443,
                        2130772444,
                        2130772445,
                        2130772446};
                
                // Holds 2 ids, 2130772256 and 2130772257. Both are also in
                // MaterialComponentsTheme.
                DesignTheme = new int[] {
                        2130772256,
                        2130772257};
                
                // Holds 8 consecutive ids, 2130772181 to 2130772188.
                DrawerArrowToggle = new int[] {
                        2130772181,
                        2130772182,
                        2130772183,
                        2130772184,
                        2130772185,
                        2130772186,
                        2130772187,
                        2130772188};
                
                // Holds 13 ids. 2130772263, 2130772267 and 2130772269 are also in Chip, and the
                // array ends with the run 2130772357 to 2130772363.
                FloatingActionButton = new int[] {
                        2130772031,
                        2130772252,
                        2130772253,
                        2130772263,
                        2130772267,
                        2130772269,
                        2130772357,
                        2130772358,
                        2130772359,
                        2130772360,
                        2130772361,
                        2130772362,
                        2130772363};
                
                // Holds the single id 2130772364, the next value after FloatingActionButton's last
                // one.
                FloatingActionButton_Behavior_Layout = new int[] {
                        2130772364};
                
                // Holds 2 ids, 2130772365 and 2130772366.
                FlowLayout = new int[] {
                        2130772365,
                        2130772366};
                
                // Holds 6 consecutive ids, 2130772448 to 2130772453.
                FontFamily = new int[] {
                        2130772448,
                        2130772449,
                        2130772450,
                        2130772451,
                        2130772452,
                        2130772453};
                
                // Holds 10 ids: five from 16844082 to 16844144, then 2130772454 to 2130772458,
                // which continue FontFamily's run.
                FontFamilyFont = new int[] {
                        16844082,
                        16844083,
                        16844095,
                        16844143,
                        16844144,
                        2130772454,
                        2130772455,
                        2130772456,
                        2130772457,
                        2130772458};
                
                // Holds 3 ids: 16843017, 16843264 and 2130772367.
                ForegroundLinearLayout = new int[] {
                        16843017,
                        16843264,
                        2130772367};
                
                // Holds 12 ids, all between 16843165 and 16844051.
                GradientColor = new int[] {
                        16843165,
                        16843166,
                        16843169,
                        16843170,
                        16843171,
                        16843172,
                        16843265,
                        16843275,
                        16844048,
                        16844049,
                        16844050,
                        16844051};
                
                // Holds 2 ids: 16843173 and 16844052, which is one past GradientColor's last
                // value.
                GradientColorItem = new int[] {
                        16843173,
                        16844052};
                
                // Holds 9 ids. 16842948 is shared with RecyclerView and 2130772014 with ActionBar,
                // and 2130772189 to 2130772191 are consecutive.
                LinearLayoutCompat = new int[] {
                        16842927,
                        16842948,
                        16843046,
                        16843047,
                        16843048,
                        2130772014,
                        2130772189,
                        2130772190,
                        2130772191};
                
                // Holds 4 ids, all between 16842931 and 16843137.
                LinearLayoutCompat_Layout = new int[] {
                        16842931,
                        16842996,
                        16842997,
                        16843137};
                
                // Holds 2 consecutive ids, 16843436 and 16843437.
                ListPopupWindow = new int[] {
                        16843436,
                        16843437};
                
                // Holds 16 ids: 16843191 to 16843194, then twelve others. Among them are
                // 2130772270 and 2130772271, which together make up MaterialCardView.
                MaterialButton = new int[] {
                        16843191,
                        16843192,
                        16843193,
                        16843194,
                        2130772012,
                        2130772200,
                        2130772201,
                        2130772252,
                        2130772253,
                        2130772267,
                        2130772270,
                        2130772271,
                        2130772368,
                        2130772369,
                        2130772370,
                        2130772371};
                
                // Holds 2 ids, both also in MaterialButton.
                MaterialCardView = new int[] {
                        2130772270,
                        2130772271};
                
                // Holds 32 ids. It starts with five values from AppCompatTheme and ends with
                // 2130772383, which also ends Snackbar.
                MaterialComponentsTheme = new int[] {
                        2130772142,
                        2130772143,
                        2130772144,
                        2130772151,
                        2130772165,
                        2130772256,
                        2130772257,
                        2130772258,
                        2130772259,
                        2130772260,
                        2130772261,
                        2130772262,
                        2130772264,
                        2130772265,
                        2130772266,
                        2130772268,
                        2130772272,
                        2130772273,
                        2130772274,
                        2130772275,
                        2130772276,
                        2130772277,
                        2130772278,
                        2130772279,
                        2130772280,
                        2130772281,
                        2130772282,
                        2130772283,
                        2130772284,
                        2130772285,
                        2130772286,
                        2130772383};
                
                // Holds 4 ids: 16843071, 16843072, 2130771989 and 2130771990. The first two also
                // open CardView.
                MediaRouteButton = new int[] {
                        16843071,
                        16843072,
                        2130771989,
                        2130771990};
                
                // Holds 6 ids. All of them except 16843232 also appear in MenuItem.
                MenuGroup = new int[] {
                        16842766,
                        16842960,
                        16843156,
                        16843230,
                        16843231,
                        16843232};
                
                // Holds 23 ids: 13 between 16842754 and 16843375, then 2130772192 to 2130772201
                // with no gaps.
                MenuItem = new int[] {
                        16842754,
                        16842766,
                        16842960,
                        16843014,
                        16843156,
                        16843230,
                        16843231,
                        16843233,
                        16843234,
                        16843235,
                        16843236,
                        16843237,
                        16843375,
                        2130772192,
                        2130772193,
                        2130772194,
                        2130772195,
                        2130772196,
                        2130772197,
                        2130772198,
                        2130772199,
                        2130772200,
                        2130772201};
                
                // Holds 9 ids: 16842926, the run 16843052 to 16843057, then 2130772202 and
                // 2130772203.
                MenuView = new int[] {
                        16842926,
                        16843052,
                        16843053,
                        16843054,
                        16843055,
                        16843056,
                        16843057,
                        2130772202,
                        2130772203};
                
                // Holds 12 ids. It closes with 2130772372 to 2130772379, the first four of which
                // are shared with BottomNavigationView.
                NavigationView = new int[] {
                        16842964,
                        16842973,
                        16843039,
                        2130772031,
                        2130772372,
                        2130772373,
                        2130772374,
                        2130772375,
                        2130772376,
                        2130772377,
                        2130772378,
                        2130772379};
                
                // Holds 3 ids: 16843126, 16843465 and 2130772204. 16843126 is also in Spinner.
                PopupWindow = new int[] {
                        16843126,
                        16843465,
                        2130772204};
                
                // Holds the single id 2130772205, one past the last value of PopupWindow.
                PopupWindowBackgroundState = new int[] {
                        2130772205};
                
                // Holds 2 ids, 2130772206 and 2130772207.
                RecycleListView = new int[] {
                        2130772206,
                        2130772207};
                
                // Holds 11 ids: 16842948 and 16842993, then 2130771968 to 2130771976.
                RecyclerView = new int[] {
                        16842948,
                        16842993,
                        2130771968,
                        2130771969,
                        2130771970,
                        2130771971,
                        2130771972,
                        2130771973,
                        2130771974,
                        2130771975,
                        2130771976};
                
                // Holds the single id 2130772380.
                ScrimInsetsFrameLayout = new int[] {
                        2130772380};
                
                // Holds the single id 2130772381.
                ScrollingViewBehavior_Layout = new int[] {
                        2130772381};
                
                // Holds 17 ids: four values from 16842970 to 16843364, then every value from
                // 2130772208 through 2130772220.
                SearchView = new int[] {
                        16842970,
                        16843039,
                        16843296,
                        16843364,
                        2130772208,
                        2130772209,
                        2130772210,
                        2130772211,
                        2130772212,
                        2130772213,
                        2130772214,
                        2130772215,
                        2130772216,
                        2130772217,
                        2130772218,
                        2130772219,
                        2130772220};
                
                // Holds 2 ids, 2130772382 and 2130772383.
                Snackbar = new int[] {
                        2130772382,
                        2130772383};
                
                // Holds 3 ids: 16843039, 2130772031 and 2130772384. 16843039 also appears in Chip,
                // NavigationView and SearchView.
                SnackbarLayout = new int[] {
                        16843039,
                        2130772031,
                        2130772384};
                
                // Holds 5 ids. It ends with 2130772032, the last value of ActionBar's consecutive
                // run.
                Spinner = new int[] {
                        16842930,
                        16843126,
                        16843131,
                        16843362,
                        2130772032};
                
                // Holds 6 ids, identical to AnimatedStateListDrawableCompat.
                StateListDrawable = new int[] {
                        16843036,
                        16843156,
                        16843157,
                        16843158,
                        16843532,
                        16843533};
                
                // Holds the single id 16843161.
                StateListDrawableItem = new int[] {
                        16843161};
                
                // Holds 14 ids: 16843044, 16843045 and 16843074, then 2130772221 to 2130772231.
                SwitchCompat = new int[] {
                        16843044,
                        16843045,
                        16843074,
                        2130772221,
                        2130772222,
                        2130772223,
                        2130772224,
                        2130772225,
                        2130772226,
                        2130772227,
                        2130772228,
                        2130772229,
                        2130772230,
                        2130772231};
                
                // Holds 3 ids: 16842754, 16842994 and 16843087. 16842754 also opens MenuItem.
                TabItem = new int[] {
                        16842754,
                        16842994,
                        16843087};
                
                // Holds 25 consecutive ids, 2130772385 to 2130772409.
                TabLayout = new int[] {
                        2130772385,
                        2130772386,
                        2130772387,
                        2130772388,
                        2130772389,
                        2130772390,
                        2130772391,
                        2130772392,
                        2130772393,
                        2130772394,
                        2130772395,
                        2130772396,
                        2130772397,
                        2130772398,
                        2130772399,
                        2130772400,
                        2130772401,
                        2130772402,
                        2130772403,
                        2130772404,
                        2130772405,
                        2130772406,
                        2130772407,
                        2130772408,
                        2130772409};
                
                // Holds 13 ids: eleven between 16842901 and 16843692, then 2130772049 and
                // 2130772055, taken from AppCompatTextView.
                TextAppearance = new int[] {
                        16842901,
                        16842902,
                        16842903,
                        16842904,
                        16842906,
                        16842907,
                        16843105,
                        16843106,
                        16843107,
                        16843108,
                        16843692,
                        2130772049,
                        2130772055};
                
                // Holds 28 ids: 16842906 and 16843088, then 2130772410 to 2130772435.
                TextInputLayout = new int[] {
                        16842906,
                        16843088,
                        2130772410,
                        2130772411,
                        2130772412,
                        2130772413,
                        2130772414,
                        2130772415,
                        2130772416,
                        2130772417,
                        2130772418,
                        2130772419,
                        2130772420,
                        2130772421,
                        2130772422,
                        2130772423,
                        2130772424,
                        2130772425,
                        2130772426,
                        2130772427,
                        2130772428,
                        2130772429,
                        2130772430,
                        2130772431,
                        2130772432,
                        2130772433,
                        2130772434,
                        2130772435};
                
                // Holds 3 ids: 16842804, 2130772436 and 2130772437.
                ThemeEnforcement = new int[] {
                        16842804,
                        2130772436,
                        2130772437};
                
                // Holds 29 ids: 16842927 and 16843072, then ten values also found in ActionBar,
                // then the run 2130772232 to 2130772248.
                Toolbar = new int[] {
                        16842927,
                        16843072,
                        2130772006,
                        2130772009,
                        2130772013,
                        2130772025,
                        2130772026,
                        2130772027,
                        2130772028,
                        2130772029,
                        2130772030,
                        2130772032,
                        2130772232,
                        2130772233,
                        2130772234,
                        2130772235,
                        2130772236,
                        2130772237,
                        2130772238,
                        2130772239,
                        2130772240,
                        2130772241,
                        2130772242,
                        2130772243,
                        2130772244,
                        2130772245,
                        2130772246,
                        2130772247,
                        2130772248};
                
                // Holds 5 ids: 16842752 and 16842970, then 2130772249 to 2130772251.
                View = new int[] {
                        16842752,
                        16842970,
                        2130772249,
                        2130772250,
                        2130772251};
                
                // Holds 3 ids: 16842964, 2130772252 and 2130772253.
                ViewBackgroundHelper = new int[] {
                        16842964,
                        2130772252,
                        2130772253};
                
                // Holds 3 ids: 16842960, 16842994 and 16842995.
                ViewStubCompat = new int[] {
                        16842960,
                        16842994,
                        16842995};
                
                // This is the constructor's last step, so it runs only once every array above has
                // been assigned.
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            /// <summary>
            /// The constructor is private, so no code outside Styleable can create an instance.
            /// </summary>
            private Styleable()
            {
            }
        }
    }
}
