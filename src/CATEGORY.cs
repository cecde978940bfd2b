/*
 * Keeps the application's catalogue of mod categories as UC_Category_Item controls and sorts mods,
 * maps and scripts into them. Initialize_CATEGORY builds three fixed catch-all items (no category,
 * maps, scripts) and then fills the shared ListCategories from one of two built-in tables, chosen
 * by the game version. While mods are read, RegistryNewCategory adds unknown category names to the
 * same list on the UI thread, and the Get_Category overloads attach each modification, map or
 * script to its item. All of this state is static, so Initialize_CATEGORY must run before anything
 * reads NoneCategory, MapsCategory or ScriptCategory.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Threading;
using System.Windows.Threading;
using static MODManager_v3.MOD_MANAGER;
using static MODManager_v3.MOD_MANAGER.MOD_DATA;
using MODManager_v3;
using MODManager_v3.UserControls;
using MODManager_v3.Properties;

namespace MODManager_v3
{
	/// <summary>
	/// Instance methods still read and write only the static members, so every instance shares one
	/// category list and one set of special items.
	/// </summary>
	public class CATEGORY
	{
		/// <summary>
		/// One row of a category table, handed to UC_Category_Item.Load to set up a control.
		/// </summary>
		public class CategoryItem
		{
			/// <summary>
			/// Key that mod categories are matched against, case-insensitively, in
			/// RegistryNewCategory and Get_Category.
			/// </summary>
			public string Name      { get; set; }
			public CategoryType Type { get; set; }
			/// <summary>
			/// For built-in rows this is a "$l10n_" key rather than display text; for the special
			/// and registered items it is the same string as Name.
			/// </summary>
			public string Title     { get; set; }
			/// <summary>
			/// For the 2019 table a bare file name, for the FS17 table a path relative to a
			/// Category2017 folder, for registered categories an empty string.
			/// </summary>
			public string Image     { get; set; }

			public CategoryItem(string _Name, CategoryType _Type, string _Title, string _Image)
			{
				Name    = _Name;
				Type    = _Type;
				Title   = _Title;
				Image   = _Image;
			}
		}

		/// <summary>
		/// Table used for every game version except Farming Simulator 2017. Names are unique within
		/// the table, so lookups by Name find at most one built-in item.
		/// </summary>
		private static List<CategoryItem> DefoultCategoryList2019   { get; set; } = new List<CategoryItem>()
		{
			new CategoryItem("tractorsS", CategoryType.VEHICLE, "$l10n_category_tractorsS", "store_T5.png"),
			new CategoryItem("tractorsM", CategoryType.VEHICLE, "$l10n_category_tractorsM", "store_puma.png"),
			new CategoryItem("tractorsL", CategoryType.VEHICLE, "$l10n_category_tractorsL", "store_series8R.png"),
			new CategoryItem("trucks", CategoryType.VEHICLE, "$l10n_category_trucks", "store_tgs18500.png"),
			new CategoryItem("harvesters", CategoryType.VEHICLE, "$l10n_category_harvesters", "store_ideal9.png"),
			new CategoryItem("forageHarvesters", CategoryType.VEHICLE, "$l10n_category_forageHarvesters", "store_newHollandFR780.png"),
			new CategoryItem("potatoVehicles", CategoryType.VEHICLE, "$l10n_category_potatoHarvesting", "store_varitron470.png"),
			new CategoryItem("beetVehicles", CategoryType.VEHICLE, "$l10n_category_beetHarvesting", "store_panther2.png"),
			new CategoryItem("sugarcaneVehicles", CategoryType.VEHICLE, "$l10n_category_sugarCaneHarvesting", "store_caseIHA8800MR.png"),
			new CategoryItem("cottonVehicles", CategoryType.VEHICLE, "$l10n_category_cottonHarvesting", "store_moduleExpress635.png"),
			new CategoryItem("woodHarvesting", CategoryType.VEHICLE, "$l10n_category_woodHarvesting", "store_xc931.png"),
			new CategoryItem("animalsVehicles", CategoryType.VEHICLE, "$l10n_category_animals", "store_vertiMix1702.png"),
			new CategoryItem("sprayerVehicles", CategoryType.VEHICLE, "$l10n_category_sprayers", "store_rubicon9000.png"),
			new CategoryItem("mowerVehicles", CategoryType.VEHICLE, "$l10n_category_mowers", "store_bigM450.png"),
			new CategoryItem("frontLoaderVehicles", CategoryType.VEHICLE, "$l10n_category_frontLoaders", "store_t308.png"),
			new CategoryItem("wheelLoaderVehicles", CategoryType.VEHICLE, "$l10n_category_wheelLoaders", "store_W190D.png"),
			new CategoryItem("teleLoaderVehicles", CategoryType.VEHICLE, "$l10n_category_teleLoaders", "store_MLT737.png"),
			new CategoryItem("skidSteerVehicles", CategoryType.VEHICLE, "$l10n_category_skidSteers", "store_L218.png"),
			new CategoryItem("cars", CategoryType.VEHICLE, "$l10n_category_cars", "store_pickup2014.png"),
			new CategoryItem("miscVehicles", CategoryType.VEHICLE, "$l10n_category_misc", "store_MC18.png"),
			new CategoryItem("trailers", CategoryType.TOOL, "$l10n_category_trailers", "store_krampeBandit750.png"),
			new CategoryItem("augerWagons", CategoryType.TOOL, "$l10n_category_augerWagons", "store_wagon851.png"),
			new CategoryItem("cutters", CategoryType.TOOL, "$l10n_category_cutters", "store_powerStream500.png"),
			new CategoryItem("cornHeaders", CategoryType.TOOL, "$l10n_category_cornHeaders", "store_zieglerCornChampion5R.png"),
			new CategoryItem("forageHarvesterCutters", CategoryType.TOOL, "$l10n_category_forageHarvestersCutters", "store_plus360.png"),
			new CategoryItem("potatoHarvesting", CategoryType.TOOL, "$l10n_category_potatoHarvesting", "store_SE260.png"),
			new CategoryItem("beetHarvesting", CategoryType.TOOL, "$l10n_category_beetHarvesting", "store_rr6x45.png"),
			new CategoryItem("sugarcaneHarvesting", CategoryType.TOOL, "$l10n_category_sugarCaneHarvesting", "store_twoRow.png"),
			new CategoryItem("cottonHarvesting", CategoryType.TOOL, "$l10n_category_cottonHarvesting", "store_module4.png"),
			new CategoryItem("plows", CategoryType.TOOL, "$l10n_category_plows", "store_agromaszPOH5.png"),
			new CategoryItem("cultivators", CategoryType.TOOL, "$l10n_category_cultivators", "store_cenius80032TXSuper.png"),
			new CategoryItem("discHarrows", CategoryType.TOOL, "$l10n_category_discHarrows", "store_heliodor12S.png"),
			new CategoryItem("powerHarrows", CategoryType.TOOL, "$l10n_category_powerHarrows", "store_mke300.png"),
			new CategoryItem("subsoilers", CategoryType.TOOL, "$l10n_category_subsoilers", "store_agrisemCombiplow3M.png"),
			new CategoryItem("seeders", CategoryType.TOOL, "$l10n_category_sowingMachines", "store_spiritR300S.png"),
			new CategoryItem("planters", CategoryType.TOOL, "$l10n_category_planters", "store_maestro12SW.png"),
			new CategoryItem("sprayers", CategoryType.TOOL, "$l10n_category_sprayers", "store_navigator6000.png"),
			new CategoryItem("fertilizerSpreaders", CategoryType.TOOL, "$l10n_category_fertilizerSpreaders", "store_bredalK165.png"),
			new CategoryItem("manureSpreaders", CategoryType.TOOL, "$l10n_category_manureSpreaders", "store_kuhnSLC141.png"),
			new CategoryItem("slurryTanks", CategoryType.TOOL, "$l10n_category_slurryTanks", "store_pgII20.png"),
			new CategoryItem("weeders", CategoryType.TOOL, "$l10n_category_weeders", "store_TS1520.png"),
			new CategoryItem("mowers", CategoryType.TOOL, "$l10n_category_mowers", "store_poettingerNovaCat301.png"),
			new CategoryItem("tedders", CategoryType.TOOL, "$l10n_category_tedders", "store_kuhnGF8702.png"),
			new CategoryItem("windrowers", CategoryType.TOOL, "$l10n_category_windrowers", "store_kuhnGA9531.png"),
			new CategoryItem("loaderWagons", CategoryType.TOOL, "$l10n_category_loaderWagons", "store_zelonCFS2501DO.png"),
			new CategoryItem("baling", CategoryType.TOOL, "$l10n_category_baling", "store_kuhnLSB1290D.png"),
			new CategoryItem("chainsaws", CategoryType.TOOL, "$l10n_category_chainsaws", "store_chainsawJonsered.png"),
			new CategoryItem("wood", CategoryType.TOOL, "$l10n_category_wood", "store_jenzBA725.png"),
			new CategoryItem("animals", CategoryType.TOOL, "$l10n_category_animals", "store_siloKingTrailedLineDuo1814.png"),
			new CategoryItem("animalTransport", CategoryType.TOOL, "$l10n_category_animalTransport", "store_bigMasterWesternWCF.png"),
			new CategoryItem("leveler", CategoryType.TOOL, "$l10n_category_leveler", "store_MES500.png"),
			new CategoryItem("frontLoaders", CategoryType.TOOL, "$l10n_category_frontLoaders", "store_stollFrontLoaderFZ60.png"),
			new CategoryItem("wheelLoaders", CategoryType.TOOL, "$l10n_category_wheelLoaders", "store_magsiWheelLoaderLogFork.png"),
			new CategoryItem("teleLoaders", CategoryType.TOOL, "$l10n_category_teleLoaders", "store_magsiTelehandlerShovel.png"),
			new CategoryItem("skidSteers", CategoryType.TOOL, "$l10n_category_skidSteers", "store_palletFork.png"),
			new CategoryItem("dollys", CategoryType.TOOL, "$l10n_category_dollys", "store_dolly10L.png"),
			new CategoryItem("lowloaders", CategoryType.TOOL, "$l10n_category_lowloaders", "store_goldhoferStzVp3.png"),
			new CategoryItem("cutterTrailers", CategoryType.TOOL, "$l10n_category_cutterTrailers", "store_leguan.png"),
			new CategoryItem("weights", CategoryType.TOOL, "$l10n_category_weights", "store_weight3300.png"),
			new CategoryItem("belts", CategoryType.TOOL, "$l10n_category_belts", "store_grimmeRH2460.png"),
			new CategoryItem("misc", CategoryType.TOOL, "$l10n_category_misc", "store_meadowRollerVario.png"),
			new CategoryItem("bigbags", CategoryType.OBJECT, "$l10n_category_bigbags", "store_bigBagContainerSeeds.png"),
			new CategoryItem("pallets", CategoryType.OBJECT, "$l10n_category_pallets", "store_fertilizerTank.png"),
			new CategoryItem("bales", CategoryType.OBJECT, "$l10n_category_bales", "store_buyableBales_straw.png"),
			new CategoryItem("objectAnimal", CategoryType.OBJECT, "$l10n_category_animals", "store_dogBall.png"),
			new CategoryItem("objectMisc", CategoryType.OBJECT, "$l10n_category_objectMisc", "------------------"),
			new CategoryItem("animalpens", CategoryType.PLACEABLE, "$l10n_category_animalpens", "store_husbandryCowSmall.png"),
			new CategoryItem("silos", CategoryType.PLACEABLE, "$l10n_category_silos", "store_farmSiloLarge.png"),
			new CategoryItem("sheds", CategoryType.PLACEABLE, "$l10n_category_sheds", "store_easyShed02.png"),
			new CategoryItem("placeableMisc", CategoryType.PLACEABLE, "$l10n_category_placeableMisc", "store_workshop.png"),
			new CategoryItem("decoration", CategoryType.PLACEABLE, "$l10n_category_decoration", "store_sandCastle.png"),
			new CategoryItem("farmhouses", CategoryType.PLACEABLE, "$l10n_category_farmhouses", "store_farmHouse.png"),
			new CategoryItem("containers", CategoryType.PLACEABLE, "$l10n_category_containers", "------------------"),
			new CategoryItem("sales", CategoryType.NONE, "$l10n_category_sales", "------------------")
		};
		/// <summary>
		/// Table used only when GLOBAL.GAME_VERSION is FarmingSimulator2017; it has fewer, coarser
		/// names, such as a single "tractors" entry where the other table has three size classes.
		/// </summary>
		private static List<CategoryItem> DefoultCategoryListFS17   { get; set; } = new List<CategoryItem>()
		{
			new CategoryItem("tractors", CategoryType.VEHICLE, "$l10n_category_tractors", "Category2017\\category_tractors.png"),
			new CategoryItem("trucks", CategoryType.VEHICLE, "$l10n_category_trucks", "Category2017\\category_trucks.png"),
			new CategoryItem("harvesters", CategoryType.VEHICLE, "$l10n_category_harvesters", "Category2017\\category_harvesters.png"),
			new CategoryItem("forageHarvesters", CategoryType.VEHICLE, "$l10n_category_forageHarvesters", "Category2017\\category_forageHarvesters.png"),
			new CategoryItem("potatoHarvesting", CategoryType.VEHICLE, "$l10n_category_potatoHarvesting", "Category2017\\category_potatoHarvesting.png"),
			new CategoryItem("sugarCaneHarvesting", CategoryType.VEHICLE, "$l10n_category_sugarCaneHarvesting", "Category2017\\category_sugarCaneHarvesting.png"),
			new CategoryItem("wood", CategoryType.VEHICLE, "$l10n_category_wood", "Category2017\\category_wood.png"),
			new CategoryItem("animals", CategoryType.VEHICLE, "$l10n_category_animals", "Category2017\\category_animals.png"),
			new CategoryItem("sprayers", CategoryType.VEHICLE, "$l10n_category_sprayers", "Category2017\\category_sprayers.png"),
			new CategoryItem("frontLoaders", CategoryType.VEHICLE, "$l10n_category_frontLoaders", "Category2017\\category_frontLoaders.png"),
			new CategoryItem("wheelLoaders", CategoryType.VEHICLE, "$l10n_category_wheelLoaders", "Category2017\\category_wheelLoaders.png"),
			new CategoryItem("teleLoaders", CategoryType.VEHICLE, "$l10n_category_teleLoaders", "Category2017\\category_teleLoaders.png"),
			new CategoryItem("cars", CategoryType.VEHICLE, "$l10n_category_cars", "Category2017\\category_cars.png"),
			new CategoryItem("cutters", CategoryType.VEHICLE, "$l10n_category_cutters", "Category2017\\category_cutters.png"),
			new CategoryItem("forageHarvesterCutters", CategoryType.TOOL, "$l10n_category_forageHarvesterCutters", "Category2017\\category_forageHarvesterCutters.png"),
			new CategoryItem("augerWagons", CategoryType.TOOL, "$l10n_category_augerWagons", "Category2017\\category_augerWagons.png"),
			new CategoryItem("beetHarvesting", CategoryType.TOOL, "$l10n_category_beetHarvesting", "Category2017\\category_beetHarvesting.png"),
			new CategoryItem("tippers", CategoryType.TOOL, "$l10n_category_tippers", "Category2017\\category_tippers.png"),
			new CategoryItem("plows", CategoryType.TOOL, "$l10n_category_plows", "Category2017\\category_plows.png"),
			new CategoryItem("cultivators", CategoryType.TOOL, "$l10n_category_cultivators", "Category2017\\category_cultivators.png"),
			new CategoryItem("sowingMachines", CategoryType.TOOL, "$l10n_category_sowingMachines", "Category2017\\category_sowingMachines.png"),
			new CategoryItem("fertilizerSpreaders", CategoryType.TOOL, "$l10n_category_fertilizerSpreaders", "Category2017\\category_fertilizerSpreaders.png"),
			new CategoryItem("manureSpreaders", CategoryType.TOOL, "$l10n_category_manureSpreaders", "Category2017\\category_manureSpreaders.png"),
			new CategoryItem("slurryTanks", CategoryType.TOOL, "$l10n_category_slurryTanks", "Category2017\\category_slurryTanks.png"),
			new CategoryItem("weeders", CategoryType.TOOL, "$l10n_category_weeders", "Category2017\\category_weeders.png"),
			new CategoryItem("mowers", CategoryType.TOOL, "$l10n_category_mowers", "Category2017\\category_mowers.png"),
			new CategoryItem("tedders", CategoryType.TOOL, "$l10n_category_tedders", "Category2017\\category_tedders.png"),
			new CategoryItem("windrowers", CategoryType.TOOL, "$l10n_category_windrowers", "Category2017\\category_windrowers.png"),
			new CategoryItem("loaderWagons", CategoryType.TOOL, "$l10n_category_loaderWagons", "Category2017\\category_loaderWagons.png"),
			new CategoryItem("baling", CategoryType.TOOL, "$l10n_category_baling", "Category2017\\category_baling.png"),
			new CategoryItem("chainsaws", CategoryType.TOOL, "$l10n_category_chainsaws", "Category2017\\category_chainsaws.png"),
			new CategoryItem("skidSteers", CategoryType.TOOL, "$l10n_category_skidSteers", "Category2017\\category_skidSteers.png"),
			new CategoryItem("leveler", CategoryType.TOOL, "$l10n_category_leveler", "Category2017\\category_leveler.png"),
			new CategoryItem("misc", CategoryType.TOOL, "$l10n_category_misc", "Category2017\\category_misc.png"),
			new CategoryItem("dollys", CategoryType.TOOL, "$l10n_category_dollys", "Category2017\\category_dollys.png"),
			new CategoryItem("lowloaders", CategoryType.TOOL, "$l10n_category_lowloaders", "Category2017\\category_lowloaders.png"),
			new CategoryItem("cutterTrailers", CategoryType.TOOL, "$l10n_category_cutterTrailers", "Category2017\\category_cutterTrailers.png"),
			new CategoryItem("weights", CategoryType.TOOL, "$l10n_category_weights", "Category2017\\category_weights.png"),
			new CategoryItem("pallets", CategoryType.OBJECT, "$l10n_category_pallets", "Category2017\\category_pallets.png"),
			new CategoryItem("belts", CategoryType.VEHICLE, "$l10n_category_belts", "Category2017\\category_belts.png"),
			new CategoryItem("placeables", CategoryType.PLACEABLE, "$l10n_category_placeables", "Category2017\\category_placeables.png")
		};

		/// <summary>
		/// Kind of a category; the values from XSCRIPT onward are used here only for the three
		/// special items built in Initialize_CATEGORY, and RegistryNewCategory gives new categories
		/// NONE.
		/// </summary>
		public enum CategoryType
		{
			VEHICLE,
			TOOL,
			OBJECT,
			PLACEABLE,
			NONE,
			XSCRIPT,
			XMAP,
			XNO_CATEGORY
		}

		/// <summary>
		/// Shared list of built-in and registered categories. It is read from worker threads and
		/// changed by RegistryNewCategory on the UI thread, and it never holds the three special
		/// items below.
		/// </summary>
		public static List<UC_Category_Item> ListCategories { get; set; } = new List<UC_Category_Item>();
		/// <summary>
		/// Fallback item for mods whose category name matches nothing in ListCategories; stays null
		/// until Initialize_CATEGORY runs.
		/// </summary>
		public static UC_Category_Item NoneCategory       { get; set; }
		public static UC_Category_Item MapsCategory       { get; set; }
		public static UC_Category_Item ScriptCategory     { get; set; }

		/// <summary>
		/// Sets up the three special items and then the built-in list. Each call appends another
		/// full set of built-in items to the static ListCategories, so it is meant to run once.
		/// </summary>
		public void Initialize_CATEGORY()
		{
			NoneCategory = new UC_Category_Item();
			// Name and Title are both the localized resource string, so this item's key depends on
			// the UI language; it is never searched by name, since Get_Category reaches it
			// directly.
			NoneCategory.Load(new CategoryItem(Resources.С_NO_CATEGORY, CategoryType.XNO_CATEGORY, Resources.С_NO_CATEGORY, "modCategory_category.png"));

			MapsCategory = new UC_Category_Item();
			MapsCategory.Load(new CategoryItem(Resources.C_MAPS, CategoryType.XMAP, Resources.C_MAPS, "modCategory_maps.png"));

			ScriptCategory = new UC_Category_Item();
			ScriptCategory.Load(new CategoryItem(Resources.C_SCRIPTS, CategoryType.XSCRIPT, Resources.C_SCRIPTS, "modCategory_scripts.png"));

			// Runs after the special items exist, though the built-in list does not depend on
			// them.
			CreateDefoultCategories();
		}

		/// <summary>
		/// Calls Reload on the three special items only; items in ListCategories are not touched.
		/// Throws NullReferenceException if Initialize_CATEGORY has not run yet.
		/// </summary>
		public static void Reload_XCategory()
		{
			NoneCategory.Reload();
			MapsCategory.Reload();
			ScriptCategory.Reload();
		}

		/// <summary>
		/// Builds one control per row of the chosen table and appends them in table order, which is
		/// the order the list keeps.
		/// </summary>
		public void CreateDefoultCategories()
		{
			List<CategoryItem> categoryList = DefoultCategoryList2019;

			// Only an exact match on FarmingSimulator2017 switches tables; any other version,
			// including ones added later, gets the 2019 table.
			if (GLOBAL.GAME_VERSION == GLOBAL.GameVersion.FarmingSimulator2017)
				categoryList = DefoultCategoryListFS17;

            // Nothing here checks for names already in ListCategories, so a second call duplicates
            // every built-in item.
            foreach (var item in categoryList)
            {
				UC_Category_Item uC_Category = new UC_Category_Item();

				uC_Category.Load(item);

				ListCategories.Add(uC_Category);
			}
		}

		/// <summary>
		/// Makes sure a category named nameCategory exists, creating it on the UI thread if needed,
		/// and returns true when it exists or was added. It returns false only when an exception
		/// reaches the catch, for example a null nameCategory from the ToLower call, or an
		/// exception thrown inside the dispatched delegate, which Invoke passes back to this
		/// thread.
		/// </summary>
		public static bool RegistryNewCategory(MOD_DATA Mod_Data, string nameCategory, string previousCategory, string image)
		{
			try
			{
				// Case-insensitive by lowering both sides, so "Trucks" finds the built-in "trucks"
				// item and nothing new is registered.
				var res = ListCategories.Find(el => el.Category.ToLower() == nameCategory.ToLower());
				// Returning here means image and previousCategory are ignored for categories that
				// already exist, including built-in ones.
				if (res != null)
					return true;

				// Invoke is synchronous: this thread waits until the delegate has run, so when
				// true is returned the new item is already in ListCategories. Controls have to be
				// created on the UI thread, which is why this block is not run on the worker.
				GLOBAL.MainWindow_.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() =>
				{
					// Looked up again on the UI thread, where the list is changed: another worker may
					// have added the same name since the lookup above.
					if (ListCategories.Exists(el => el.Category.ToLower() == nameCategory.ToLower()))
						return;
					GLOBAL.Logger_.Info($"(ID{Thread.CurrentThread.ManagedThreadId}) REGISTRY NEW CATEGORY > '{nameCategory}'");

					// Category, PreviousCategory and ImageName are set before Load runs, so Load
					// sees them in place.
					UC_Category_Item uC_Category = new UC_Category_Item() { Category = nameCategory, PreviousCategory = previousCategory, ImageName = image };
					// A registered category uses its raw name as both key and title, type NONE and
					// an empty image name; its picture comes from the mod through
					// Set_Image_ModData instead.
					uC_Category.Load(new CategoryItem(nameCategory, CategoryType.NONE, nameCategory, ""));

					ListCategories.Add(uC_Category);
					// Runs after the item is in the list, with the image name passed by the
					// caller, which is separate from the empty one given to Load.
					uC_Category.Set_Image_ModData(Mod_Data, image);

					return;
				}));
				// Also reached when the UI thread's second check found the name already present
				// and nothing was added.
				return true;
			}
			catch (Exception ex)
			{
				// The exception is logged with the id of the thread that caught it and turned into
				// a false result instead of being rethrown.
				GLOBAL.Logger_.Error($"(ID{Thread.CurrentThread.ManagedThreadId}) Registry New Category Filed! " + ex.Message);
				return false;
			}
		}

		/// <summary>
		/// Finds the category by case-insensitive name, adds the modification to it and returns it;
		/// names not found go to NoneCategory. With the 2019 table, "TRUCKS" lands in "trucks",
		/// while "tractors" matches none of "tractorsS", "tractorsM" or "tractorsL" and falls back
		/// to NoneCategory unless it was registered first. A null category throws.
		/// </summary>
		public UC_Category_Item Get_Category(MODIFICATION modification, string category)
		{
			// Find returns the first match, so if the list ever held two items with the same name,
			// the later one would get no mods from here.
			var result = ListCategories.Find(x => x.Category.ToLower() == category.ToLower());

			if (result != null)
			{
				result.Add(modification);
				return result;
			}

			// Needs Initialize_CATEGORY to have run; otherwise NoneCategory is null and this
			// throws.
			NoneCategory.Add(modification);
			return NoneCategory;
		}
		/// <summary>
		/// Every map goes to the single maps item; no name is looked up.
		/// </summary>
		public UC_Category_Item Get_Category(MAP MAP)
		{
			MapsCategory.Add(MAP);
			return MapsCategory;
		}
		/// <summary>
		/// Every script goes to the single scripts item, in the same way as maps.
		/// </summary>
		public UC_Category_Item Get_Category(SCRIPT SCRIPT)
		{
			ScriptCategory.Add(SCRIPT);
			return ScriptCategory;
		}
	}
}
