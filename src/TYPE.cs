/*
 * Holds the fill type and fill type category tables in one set for Farming Simulator 2017 and one
 * for 2019, with titles translated through L10N. FillTypesGroup and FillTypes pick a set from
 * GLOBAL.GAME_VERSION on every read. The nested classes resolve their titles once, when the static
 * lists are built. Small byte- and int-backed enums follow, among them ModTYPE, on which
 * IMAGE_CONVERTER chooses between the ZIP and folder workers.
 */
using MahApps.Metro.Controls;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace MODManager_v3 {
    public class TYPE {
        /// <summary>
        /// Only FarmingSimulator2017 selects the 2017 list; every other GAME_VERSION value gets the
        /// 2019 list. The same list object is returned on each read, so a caller that adds or
        /// removes entries changes it for every later reader.
        /// </summary>
        public static List<FillTypeCategory> FillTypesGroup {
            get {
                if (GLOBAL.GAME_VERSION == GLOBAL.GameVersion.FarmingSimulator2017) {
                    return FillTypesGroup2017;
                } else {
                    return FillTypesGroup2019;
                }
            }
        }
        /// <summary>
        /// Uses the same test as FillTypesGroup, so for any GAME_VERSION both properties return
        /// lists of the same game version.
        /// </summary>
        public static List<FillType> FillTypes {
            get {
                if (GLOBAL.GAME_VERSION == GLOBAL.GameVersion.FarmingSimulator2017) {
                    return FillTypes2017;
                } else {
                    return FillTypes2019;
                }
            }
        }

        /// <summary>
        /// Built once, together with the other three lists, when TYPE's static fields are
        /// initialized. L10N must be ready by then, and the titles keep the language of that
        /// moment. The first value becomes TypeCategory; the second is the L10N key passed as is,
        /// so "spreader" serves as its own key.
        /// </summary>
        private static List<FillTypeCategory> FillTypesGroup2017 = new List<FillTypeCategory>
        {
            new FillTypeCategory("combine",         "typeDesc_combine"),
            new FillTypeCategory("forageHarvester", "category_forageHarvesters"),
            new FillTypeCategory("sprayer",         "category_sprayers"),
            new FillTypeCategory("slurryTank",      "category_slurryTanks"),
            new FillTypeCategory("spreader",        "spreader"),
            new FillTypeCategory("bulk",            "fillTypeGroup_bulk"),
            new FillTypeCategory("windrow",         "windrow"),
            new FillTypeCategory("fork",            "fork"),
            new FillTypeCategory("augerWagon",      "category_augerWagons"),
            new FillTypeCategory("forageWagon",     "typeDesc_forageWagon"),
            new FillTypeCategory("manureSpreader",  "category_manureSpreaders"),
            new FillTypeCategory("silageTrailer",   "silageTrailer"),
            new FillTypeCategory("trainWagon",      "trainWagon"),
            new FillTypeCategory("liquid",          "liquid"),
            new FillTypeCategory("animal",          "category_animals"),
            new FillTypeCategory("piece",           "piece"),
            new FillTypeCategory("maizeCutter",     "maizeCutter"),
            new FillTypeCategory("directCutter",    "directCutter"),
            new FillTypeCategory("grainHeader",     "grainHeader"),
            new FillTypeCategory("directCutter",    "directCutter"),
            new FillTypeCategory("pickup",          "pickup"),
        };
        /// <summary>
        /// Matches the 2017 list entry for entry and in order, with base, earth, forage, grain,
        /// grass, protein and silage inserted after bulk, each under a fillTypeGroup_ key.
        /// </summary>
        private static List<FillTypeCategory> FillTypesGroup2019 = new List<FillTypeCategory>
        {
            new FillTypeCategory("combine",         "typeDesc_combine"),
            new FillTypeCategory("forageHarvester", "category_forageHarvesters"),
            new FillTypeCategory("sprayer",         "category_sprayers"),
            new FillTypeCategory("slurryTank",      "category_slurryTanks"),
            new FillTypeCategory("spreader",        "spreader"),
            new FillTypeCategory("bulk",            "fillTypeGroup_bulk"),
            new FillTypeCategory("base",            "fillTypeGroup_base"),
            new FillTypeCategory("earth",           "fillTypeGroup_earth"),
            new FillTypeCategory("forage",          "fillTypeGroup_forage"),
            new FillTypeCategory("grain",           "fillTypeGroup_grain"),
            new FillTypeCategory("grass",           "fillTypeGroup_grass"),
            new FillTypeCategory("protein",         "fillTypeGroup_protein"),
            new FillTypeCategory("silage",          "fillTypeGroup_silage"),
            new FillTypeCategory("windrow",         "windrow"),
            new FillTypeCategory("fork",            "fork"),
            new FillTypeCategory("augerWagon",      "category_augerWagons"),
            new FillTypeCategory("forageWagon",     "typeDesc_forageWagon"),
            new FillTypeCategory("manureSpreader",  "category_manureSpreaders"),
            new FillTypeCategory("silageTrailer",   "silageTrailer"),
            new FillTypeCategory("trainWagon",      "trainWagon"),
            new FillTypeCategory("liquid",          "liquid"),
            new FillTypeCategory("animal",          "category_animals"),
            new FillTypeCategory("piece",           "piece"),
            new FillTypeCategory("maizeCutter",     "maizeCutter"),
            new FillTypeCategory("directCutter",    "directCutter"),
            new FillTypeCategory("grainHeader",     "grainHeader"),
            new FillTypeCategory("directCutter",    "directCutter"),
            new FillTypeCategory("pickup",          "pickup"),
        };

        /// <summary>
        /// Callers receive this order as written; it is not sorted, with cow right after barley and
        /// chicken last. Animals use shopItem_ keys here, and the type oilseedRadish is titled by
        /// the key fillType_oilRadish.
        /// </summary>
        private static List<FillType> FillTypes2017 = new List<FillType> {
                new FillType("barley",               "fillType_barley"),
                new FillType("cow",                  "shopItem_cow"),
                new FillType("chaff",                "fillType_chaff"),
                new FillType("digestate",            "fillType_digestate"),
                new FillType("dryGrass",             "fillType_dryGrass"),
                new FillType("egg",                  "fillType_egg"),
                new FillType("dryGrass_windrow",     "dryGrass_windrow"),
                new FillType("fertilizer",           "fillType_fertilizer"),
                new FillType("forage",               "fillType_forage"),
                new FillType("forage_mixing",        "fillType_forage_mixing"),
                new FillType("fuel",                 "fillType_fuel"),
                new FillType("grass",                "fillType_grass"),
                new FillType("grass_windrow",        "grass_windrow"),
                new FillType("liquidFertilizer",     "fillType_liquidFertilizer"),
                new FillType("liquidManure",         "fillType_liquidManure"),
                new FillType("maize",                "fillType_maize"),
                new FillType("manure",               "fillType_manure"),
                new FillType("milk",                 "fillType_milk"),
                new FillType("oilseedRadish",        "fillType_oilRadish"),
                new FillType("pig",                  "shopItem_pig"),
                new FillType("pigFood",              "fillType_pigFood"),
                new FillType("pigFoodBase",          "fillType_pigFoodBase"),
                new FillType("pigFoodEarth",         "fillType_pigFoodEarth"),
                new FillType("pigFoodGrain",         "fillType_pigFoodGrain"),
                new FillType("pigFoodProtein",       "fillType_pigFoodProtein"),
                new FillType("poplar",               "fillType_poplar"),
                new FillType("potato",               "fillType_potato"),
                new FillType("powerFood",            "fillType_powerFood"),
                new FillType("rape",                 "fillType_rape"),
                new FillType("roundBale",            "fillType_roundBale"),
                new FillType("roundBaleBarley",      "fillType_roundBaleBarley"),
                new FillType("roundBaleDryGrass",    "fillType_roundBaleDryGrass"),
                new FillType("roundBaleGrass",       "fillType_roundBaleGrass"),
                new FillType("roundBaleSilage",      "fillType_roundBaleSilage"),
                new FillType("roundBaleWheat",       "fillType_roundBaleWheat"),
                new FillType("seeds",                "fillType_seeds"),
                new FillType("silage",               "fillType_silage"),
                new FillType("soybean",              "fillType_soybean"),
                new FillType("squareBale",           "fillType_squareBale"),
                new FillType("squareBaleBarley",     "fillType_squareBaleBarley"),
                new FillType("squareBaleDryGrass",   "fillType_squareBaleDryGrass"),
                new FillType("squareBaleGrass",      "fillType_squareBaleGrass"),
                new FillType("squareBaleSilage",     "fillType_squareBaleSilage"),
                new FillType("squareBaleWheat",      "fillType_squareBaleWheat"),
                new FillType("straw",                "fillType_straw"),
                new FillType("sheep",                "shopItem_sheep"),
                new FillType("sugarBeet",            "fillType_sugarBeet"),
                new FillType("sugarCane",            "fillType_sugarCane"),
                new FillType("sunflower",            "fillType_sunflower"),
                new FillType("tarp",                 "fillType_tarp"),
                new FillType("treeSaplings",         "fillType_treeSaplings"),
                new FillType("water",                "fillType_water"),
                new FillType("wheat",                "fillType_wheat"),
                new FillType("woodChips",            "fillType_woodChips"),
                new FillType("wool",                 "fillType_wool"),
                new FillType("chicken",              "shopItem_chicken"),
            };
        /// <summary>
        /// Differs from the 2017 list in names as well as titles. It has oilRadish instead of
        /// oilseedRadish and canola but no rape, and air, diesel, lime and weed appear only here.
        /// Animals use fillType_ keys, and dryGrass_windrow uses the key fillType_dryGrass, so it
        /// shows the same title as dryGrass.
        /// </summary>
        private static List<FillType> FillTypes2019 = new List<FillType> {
                new FillType("air",                "fillType_air"),
                new FillType("barley",             "fillType_barley"),
                new FillType("canola",             "fillType_canola"),
                new FillType("chaff",              "fillType_chaff"),
                new FillType("chicken",            "fillType_chicken"),
                new FillType("cotton",             "fillType_cotton"),
                new FillType("cow",                "fillType_cow"),
                new FillType("def",                "fillType_def"),
                new FillType("def_short",          "fillType_def_short"),
                new FillType("diesel",             "fillType_diesel"),
                new FillType("digestate",          "fillType_digestate"),
                new FillType("dryGrass",           "fillType_dryGrass"),
                new FillType("dryGrass_windrow",   "fillType_dryGrass"),
                new FillType("egg",                "fillType_egg"),
                new FillType("fertilizer",         "fillType_fertilizer"),
                new FillType("forage",             "fillType_forage"),
                new FillType("forage_mixing",      "fillType_forage_mixing"),
                new FillType("fuel",               "fillType_fuel"),
                new FillType("grass",              "fillType_grass"),
                new FillType("herbicide",          "fillType_herbicide"),
                new FillType("horse",              "fillType_horse"),
                new FillType("lime",               "fillType_lime"),
                new FillType("liquidFertilizer",   "fillType_liquidFertilizer"),
                new FillType("liquidManure",       "fillType_liquidManure"),
                new FillType("maize",              "fillType_maize"),
                new FillType("manure",             "fillType_manure"),
                new FillType("milk",               "fillType_milk"),
                new FillType("oat",                "fillType_oat"),
                new FillType("oil",                "fillType_oil"),
                new FillType("oilRadish",          "fillType_oilRadish"),
                new FillType("pig",                "fillType_pig"),
                new FillType("pigFood",            "fillType_pigFood"),
                new FillType("pigFoodBase",        "fillType_pigFoodBase"),
                new FillType("pigFoodEarth",       "fillType_pigFoodEarth"),
                new FillType("pigFoodGrain",       "fillType_pigFoodGrain"),
                new FillType("pigFoodProtein",     "fillType_pigFoodProtein"),
                new FillType("poplar",             "fillType_poplar"),
                new FillType("potato",             "fillType_potato"),
                new FillType("roundBale",          "fillType_roundBale"),
                new FillType("roundBaleBarley",    "fillType_roundBaleBarley"),
                new FillType("roundBaleDryGrass",  "fillType_roundBaleDryGrass"),
                new FillType("roundBaleGrass",     "fillType_roundBaleGrass"),
                new FillType("roundBaleSilage",    "fillType_roundBaleSilage"),
                new FillType("roundBaleWheat",     "fillType_roundBaleWheat"),
                new FillType("seeds",              "fillType_seeds"),
                new FillType("sheep",              "fillType_sheep"),
                new FillType("silage",             "fillType_silage"),
                new FillType("soybean",            "fillType_soybean"),
                new FillType("squareBale",         "fillType_squareBale"),
                new FillType("squareBaleBarley",   "fillType_squareBaleBarley"),
                new FillType("squareBaleDryGrass", "fillType_squareBaleDryGrass"),
                new FillType("squareBaleGrass",    "fillType_squareBaleGrass"),
                new FillType("squareBaleSilage",   "fillType_squareBaleSilage"),
                new FillType("squareBaleWheat",    "fillType_squareBaleWheat"),
                new FillType("straw",              "fillType_straw"),
                new FillType("sugarBeet",          "fillType_sugarBeet"),
                new FillType("sugarCane",          "fillType_sugarCane"),
                new FillType("sunflower",          "fillType_sunflower"),
                new FillType("tarp",               "fillType_tarp"),
                new FillType("treeSaplings",       "fillType_treeSaplings"),
                new FillType("water",              "fillType_water"),
                new FillType("weed",               "fillType_weed"),
                new FillType("wheat",              "fillType_wheat"),
                new FillType("woodChips",          "fillType_woodChips"),
                new FillType("wool",               "fillType_wool"),
            };

        /// <summary>
        /// Type keeps the raw name unchanged, while Title holds translated text.
        /// </summary>
        public class FillType {
            public string Type { get; set; }
            public string Title { get; set; }

            /// <summary>
            /// Title stores whatever L10N.Get_GlobalL10N returns for the key, not the key itself.
            /// </summary>
            public FillType(string type, string title) {
                Type  = type;
                Title = L10N.Get_GlobalL10N(title);
            }
        }
        /// <summary>
        /// Same pattern as FillType, with the raw category name kept in TypeCategory.
        /// </summary>
        public class FillTypeCategory {
            public string TypeCategory { get; set; }
            public string Title        { get; set; }

            public FillTypeCategory(string type, string title) {
                TypeCategory = type;
                Title        = L10N.Get_GlobalL10N(title);
            }
        }

        /// <summary>
        /// Holds a result and an exception side by side; both stay null until set, and Data is
        /// typed as Object, so readers must cast it.
        /// </summary>
        public class ReturnData {
            public Object    Data      { get; set; }
            public Exception Exception { get; set; }
            public ReturnData() { }
        }

        /// <summary>
        /// No member has an explicit value, so members count up from 0 in declared order, here
        /// Value 0 and Attribute 1. The same holds for every enum below, and reordering members
        /// changes the meaning of any number already stored or cast from them.
        /// </summary>
        public enum BindingType : Byte {
            Value,
            Attribute
        }
        /// <summary>
        /// CelectMod is 0, GameFolder 1 and OtherMod 2. IMAGE_CONVERTER's ImageIdentification_
        /// property shares the name but is a lowercase extension string, not this enum.
        /// </summary>
        public enum ImageIdentification : Byte {
            CelectMod,
            GameFolder,
            OtherMod
        }
        /// <summary>
        /// HIGHT is 0, DEFOULT 1 and LOW 2; IMAGE_CONVERTER scales by the double QalityDouble and
        /// does not read this enum.
        /// </summary>
        public enum ImageQuality : Byte {
            HIGHT,
            DEFOULT,
            LOW
        }
        /// <summary>
        /// ZIP is 0 and DIRECTORY 1. IMAGE_CONVERTER.Get_Image_byte tests only for ZIP, so
        /// DIRECTORY and any other value are read as a folder.
        /// </summary>
        public enum ModTYPE : Byte {
            ZIP,
            DIRECTORY
        }
        /// <summary>
        /// MOD is 0, MAP 1 and SCRIPT 2.
        /// </summary>
        public enum Modification : Byte {
            MOD,
            MAP,
            SCRIPT
        }
        /// <summary>
        /// Parent is 0 and Value 1.
        /// </summary>
        public enum ElementReaderType : Byte {
            Parent,
            Value
        }
        /// <summary>
        /// Backed by int rather than byte, which changes only the storage size and the type a cast
        /// yields: Read is 0 and Edit 1.
        /// </summary>
        public enum EditMode : int {
            Read,
            Edit
        }
        /// <summary>
        /// Also int-backed: Vertical is 0 and Horizontal 1.
        /// </summary>
        public enum Scrolling : int {
            Vertical,
            Horizontal
        }
    }
}
