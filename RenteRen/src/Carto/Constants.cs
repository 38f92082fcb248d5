/*
 * Defines the numeric vocabulary used by the carto and geocoding code. ClassID holds uint feature
 * class identifiers grouped in numeric bands, with static helpers that test a band or unpack a
 * road ID. AttCode holds ushort attribute codes, and the enums cover coordinate systems, text
 * encodings, truck, toll and pedestrian data. Nothing here keeps state: every member is a
 * constant, an enum value or a static method, so the types can be used from any thread in any
 * order.
 */
using System;

namespace RenteRen.Carto
{
    /// <summary>
    /// The public constants are uint and ushort, which are not CLS-compliant types, so the whole
    /// struct is declared non-compliant rather than flagging each member.
    /// </summary>
    [CLSCompliant(false)]
    public struct Constants
    {
        #region ClassID
        /// <summary>
        /// Feature class IDs sit in bands: administrative areas 1111–1120, surface, water and
        /// building classes 2000–3998, the road network 4000–6899, then network helpers, and points
        /// of interest in the 7000s and 9000s. Only the administrative and road bands have range
        /// helpers below.
        /// </summary>
        public sealed class ClassID
        {
            public const uint Header = 0;

            public const uint EarthSurface = 1000;

            /// <summary>
            /// Country through AreaOrder9 form one unbroken run 1111–1120, and IsAdminArea depends
            /// on that. A new administrative level must stay inside the run, or the check has to
            /// change too.
            /// </summary>
            public const uint Country = 1111;
            public const uint AreaOrder1 = 1112;
            public const uint AreaOrder2 = 1113;
            public const uint AreaOrder3 = 1114;
            public const uint AreaOrder4 = 1115;
            public const uint AreaOrder5 = 1116;
            public const uint AreaOrder6 = 1117;
            public const uint AreaOrder7 = 1118;
            public const uint AreaOrder8 = 1119;
            public const uint AreaOrder9 = 1120;

            /// <summary>
            /// At 1150, PostalDistrict lies outside 1111–1120, so IsAdminArea returns false for it.
            /// </summary>
            public const uint PostalDistrict = 1150;

            public const uint Island = 1200;
            public const uint BuiltUpArea = 1300;
            public const uint BuiltUpArea2 = 1310;
            public const uint BuiltUpArea3 = 1320;

            // EarthSurface
            public const uint LandUsage = 2000;
            public const uint LandCoverage = 3000;

            public const uint WaterElement = 3700;
            public const uint WaterElement2 = 3710;
            public const uint WaterElement3 = 3720;
            public const uint WaterElement4 = 3730;
            public const uint OtherAreas = 3800;

            public const uint AirportArea = 3850;
            public const uint AircraftRoad = 3851;

            public const uint Building = 3900;

            public const uint RailwayElement = 3998;

            // Road network
            public const uint RoadElementMin = 4000;

            /// <summary>
            /// Each road ID equals 4000 + 256 × FCC + type. The type steps by 16: pedestrian 0,
            /// roundabout 16, slip road 32, plain road 48, motorway 64, ferry 80. The "Fourth"
            /// group has FCC 0, so RoadFourthFerry is 4000 + 80 = 4080.
            /// </summary>
            public const uint RoadFourthPedestrian = 4000;
            public const uint RoadFourthRoundabout = 4016;
            public const uint RoadFourthSlipRoad = 4032;
            public const uint RoadFourth = 4048;
            public const uint RoadFourthMotoway = 4064;
            public const uint RoadFourthFerry = 4080;

            /// <summary>
            /// Tertiary roads use FCC 1, so the group starts at 4000 + 256 = 4256, and RoadTertiary
            /// is 4256 + 48 = 4304.
            /// </summary>
            public const uint RoadTertiaryPedestrian = 4256;
            public const uint RoadTertiaryRoundabout = 4272;
            public const uint RoadTertiarySlipRoad = 4288;
            public const uint RoadTertiary = 4304;
            public const uint RoadTertiaryMotoway = 4320;
            public const uint RoadTertiaryFerry = 4336;

            /// <summary>
            /// Secondary roads use FCC 2, so the group starts at 4000 + 512 = 4512.
            /// </summary>
            public const uint RoadSecondaryPedestrian = 4512;
            public const uint RoadSecondaryRoundabout = 4528;
            public const uint RoadSecondarySlipRoad = 4544;
            public const uint RoadSecondary = 4560;
            public const uint RoadSecondaryMotoway = 4576;
            public const uint RoadSecondaryFerry = 4592;

            /// <summary>
            /// Main roads use FCC 3, so the group starts at 4768. For example, RoadMainMotoway is
            /// 4000 + 3 × 256 + 64 = 4832.
            /// </summary>
            public const uint RoadMainPedestrian = 4768;
            public const uint RoadMainRoundabout = 4784;
            public const uint RoadMainSlipRoad = 4800;
            public const uint RoadMain = 4816;
            public const uint RoadMainMotoway = 4832;
            public const uint RoadMainFerry = 4848;

            /// <summary>
            /// RoadElementMax is the inclusive upper bound for IsRoadNetwork. IDs from 4849 to 6899
            /// have no name here but are still treated as road network.
            /// </summary>
            public const uint RoadElementMax = 6899;
            // end Road network

            public const uint RouteClass = 6900;
            public const uint Restriction = 6997;
            public const uint Junction = 6998;
            public const uint Node = 6999;

            public const uint Capital = 7000;
            public const uint PoliceRadar = 7100;
            public const uint Landmarks2D = 7200;
            // POI
            public const uint VehicleRepair = 7310;
            public const uint PetrolStation = 7311;
            public const uint RentACar = 7312;
            public const uint ParkingGarage = 7313;
            public const uint HotelMotel = 7314;
            public const uint Restaurant = 7315;
            public const uint TouristOffice = 7316;
            public const uint Museum = 7317;
            public const uint Theatre = 7318;
            public const uint CulturalCentre = 7319;
            public const uint SportsActivity = 7320;
            public const uint Hospital = 7321;
            public const uint PoliceStation = 7322;
            public const uint CityHall = 7323;
            public const uint PostOffice = 7324;
            public const uint Pharmacy = 7326;
            public const uint Bank = 7328;
            public const uint SkiResort = 7334;
            public const uint PanoramicView = 7337;
            public const uint SwimmingPool = 7338;
            public const uint WorshipPlace = 7339;
            public const uint FerryTerminal = 7352;
            public const uint AirlineAccess = 7356;
            public const uint CampingGround = 7360;
            public const uint CommunityCentre = 7363;
            public const uint Embassy = 7365;
            public const uint FrontierCrossing = 7366;
            public const uint GovernmentOffice = 7367;
            public const uint MotoringOrgOffice = 7368;
            public const uint OpenParkingArea = 7369;
            public const uint RecreationFacility = 7370;
            public const uint School = 7372;
            public const uint ShoppingCentre = 7373;
            public const uint Stadium = 7374;
            public const uint TouristAttraction = 7376;
            public const uint University = 7377;
            public const uint BusinessFacility = 7378;
            public const uint CityCenter = 7379;
            public const uint RailwayStation = 7380;
            public const uint Hamlet = 7381;
            public const uint Airport = 7383;
            public const uint BusStation = 7384;
            public const uint ExhibitionCentre = 7385;
            public const uint ParkAndRide = 7387;
            public const uint RestArea = 7395;
            /// <summary>
            /// A second POI band runs from 9101 up to 9942 with its own gaps. It is separate from
            /// the 7310–7395 band, so any POI range test would need both.
            /// </summary>
            public const uint GolfCourse = 9101;
            public const uint ATM = 9102;
            public const uint GroceryStore = 9105;
            public const uint Library = 9107;
            public const uint Marina = 9108;
            public const uint CommuterRailStation = 9110;
            public const uint CourtHouse = 9111;
            public const uint HistoricalMonument = 9113;
            public const uint BowlingCentre = 9118;
            public const uint Casino = 9119;
            public const uint Cinema = 9120;
            public const uint IceSkatingRink = 9121;
            public const uint Nightlife = 9122;
            public const uint PublicSportAirport = 9123;
            public const uint SportsCentre = 9124;
            public const uint Winery = 9125;
            public const uint AutomobileDealershop = 9126;
            public const uint Company = 9352;
            public const uint Beach = 9357;
            public const uint DriveThroughBottleShop = 9358;
            public const uint RestaurantArea = 9359;
            public const uint Shop = 9361;
            public const uint ParkAndRecreationArea = 9362;
            public const uint MountainPeak = 9364;
            public const uint Opera = 9365;
            public const uint ConcertHall = 9367;
            public const uint TennisCourt = 9369;
            public const uint WaterSport = 9371;
            public const uint MusicCenter = 9372;
            public const uint Doctor = 9373;
            public const uint Dentist = 9374;
            public const uint Veterinarian = 9375;
            public const uint ConventionCenter = 9377;
            public const uint YachtBasin = 9380;
            public const uint Entertainment = 9900;
            public const uint Abbey = 9901;
            public const uint AmusementPark = 9902;
            public const uint ArtsCenter = 9903;
            public const uint Castle = 9905;
            public const uint Church = 9906;
            public const uint Fortress = 9909;
            public const uint CarDealer = 9910;
            public const uint HolidayArea = 9912;
            public const uint Lighthouse = 9914;
            public const uint MilitaryCemetery = 9915;
            public const uint Monastery = 9916;
            public const uint Monument = 9917;
            public const uint NaturalReserve = 9918;
            public const uint Prison = 9919;
            public const uint Rocks = 9921;
            public const uint WalkingArea = 9924;
            public const uint WaterMill = 9925;
            public const uint Windmill = 9926;
            public const uint Zoo = 9927;
            public const uint RentACarParking = 9930;
            public const uint MountainPass = 9935;
            public const uint PublicTransportStop = 9942;
            // end POI
            public const uint Highlight = 0xFFFFFF00;

            /// <summary>
            /// Both bounds are inclusive. For example, 4000 and 6899 return true, while
            /// RailwayElement (3998) and RouteClass (6900) return false.
            /// </summary>
            public static bool IsRoadNetwork(uint classID)
            {
                return classID >= RoadElementMin && classID <= RoadElementMax;
            }

            /// <summary>
            /// Both bounds are inclusive, so Country (1111) and AreaOrder9 (1120) return true,
            /// while EarthSurface (1000) and PostalDistrict (1150) return false.
            /// </summary>
            public static bool IsAdminArea(uint classID)
            {
                return classID >= Country && classID <= AreaOrder9;
            }

            /// <summary>
            /// Takes the low byte of the offset from RoadElementMin. For RoadMainSlipRoad, 4800 −
            /// 4000 = 800, and 800 &amp; 0xFF = 32, the slip-road step. The result only makes sense
            /// for IDs that pass IsRoadNetwork, because below 4000 the uint subtraction wraps
            /// around before the cast.
            /// </summary>
            public static int GetRoadType(uint classID)
            {
                return (int)(classID - RoadElementMin) & 0xFF;
            }

            /// <summary>
            /// Shifts the offset right by 8 bits to get the functional class. For example, 4800
            /// gives 800 &gt;&gt; 8 = 3 (main road), and 4304 gives 304 &gt;&gt; 8 = 1 (tertiary).
            /// Across the whole road band the result runs from 0 up to 11, since 6899 gives 2899
            /// &gt;&gt; 8 = 11.
            /// </summary>
            public static int GetRoadFCC(uint classID)
            {
                return (int)((classID - RoadElementMin) >> 8);
            }
        }
        #endregion

        #region AttCode

        /// <summary>
        /// ushort codes naming attribute kinds. Key, FeatureClassCode, InclusionRelation and
        /// SelfRef take 0–3, and every other code is 0x4000 or above. Language name codes are mixed
        /// in with non-language codes such as Length, PostalCode and TollRoad, so a language code
        /// can only be recognised through IsLanguageCode.
        /// </summary>
        public sealed class AttCode
        {
            #region All Attributes

            public const ushort Key = 0x0000;
            public const ushort FeatureClassCode = 0x0001;
            public const ushort InclusionRelation = 0x0002;
            public const ushort SelfRef = 0x0003;
            public const ushort AdminClass = 0x4147;
            public const ushort ArabicEnglishName = 0x4149;
            public const ushort ArabicName = 0x4156;
            public const ushort AzerbaijaniName = 0x415E;
            public const ushort BelarusianName = 0x4249;
            public const ushort BulgarianName = 0x424B;
            public const ushort BengaliName = 0x424D;
            public const ushort BulgarianLatinName = 0x4250;
            public const ushort BrandName = 0x4252;
            public const ushort BosnianName = 0x4257;
            public const ushort BelarusianLatinName = 0x4258;
            public const ushort BengaliLatinName = 0x425C;
            public const ushort CatalanName = 0x4345;
            public const ushort CountryCode = 0x4347;
            public const ushort Encoding = 0x434C;
            public const ushort CoordinateType = 0x4353;
            public const ushort CzechName = 0x4357;
            public const ushort WelshName = 0x435D;
            public const ushort DanishName = 0x4445;
            public const ushort GermanName = 0x4449;
            public const ushort TrafficDirection = 0x444A;
            public const ushort ExtraAttribute = 0x4545;
            public const ushort GreekGreekName = 0x454B;
            public const ushort GreekName = 0x4550;
            public const ushort EnglishName = 0x4552;
            public const ushort SpanishName = 0x4557;
            public const ushort EstonianName = 0x4558;
            public const ushort BasqueName = 0x4559;
            public const ushort FinnishName = 0x464D;
            public const ushort SourceFormat = 0x4653;
            public const ushort FrenchName = 0x4656;
            public const ushort FrisianName = 0x465D;
            public const ushort IrishName = 0x4745;
            public const ushort GaelicName = 0x4748;
            public const ushort GeorgianName = 0x4749;
            public const ushort GalicianName = 0x4750;
            public const ushort GuaraniName = 0x4752;
            public const ushort GeorgianLatinName = 0x4758;
            public const ushort Header = 0x4848;
            public const ushort HebrewName = 0x4849;
            public const ushort HindiName = 0x484D;
            public const ushort HebrewLatinName = 0x4850;
            public const ushort HindiLatinName = 0x4858;
            public const ushort HungarianName = 0x4859;
            public const ushort ArmenianLatinName = 0x485C;
            public const ushort ArmenianName = 0x485D;
            public const ushort InternationalCode = 0x4947;
            public const ushort IndonesianName = 0x4948;
            public const ushort IcelandicName = 0x4957;
            public const ushort ItalianName = 0x4958;
            public const ushort JapaneseName = 0x4A45;
            public const ushort JapaneseLatinName = 0x4A51;
            public const ushort KazakhName = 0x4B4F;
            public const ushort KazakhLatinName = 0x4B50;
            public const ushort KoreanName = 0x4B53;
            public const ushort KoreanLatinName = 0x4B58;
            public const ushort Language = 0x4C45;
            public const ushort LetzeburgeschName = 0x4C46;
            public const ushort HouseNumberLeft = 0x4C49;
            public const ushort Length = 0x4C4B;
            public const ushort LaneNumber = 0x4C52;
            public const ushort LegalSpeed = 0x4C57;
            public const ushort LithunianName = 0x4C58;
            public const ushort LatvianName = 0x4C5A;
            public const ushort MacedonianLatinName = 0x4D47;
            public const ushort MacedonianName = 0x4D4F;
            public const ushort MoldavianName = 0x4D53;
            public const ushort MalayName = 0x4D57;
            public const ushort MalteseName = 0x4D58;
            public const ushort Metro = 0x4D53;
            public const ushort NbBorderJunctions = 0x4E46;
            public const ushort NbJunctions = 0x4E4E;
            public const ushort DutchName = 0x4E50;
            public const ushort NorwegianName = 0x4E53;
            public const ushort StreetNameAndHouseNumber = 0x4E57;
            public const ushort OfficialCode = 0x4F47;
            public const ushort Name = 0x4F52;
            public const ushort PopulationCategory = 0x5047;
            public const ushort PolishName = 0x5050;
            public const ushort Population = 0x5053;
            public const ushort DataProvider = 0x5056;
            public const ushort PostalCode = 0x5057;
            public const ushort PortugueseName = 0x5058;
            public const ushort HouseNumberRight = 0x5249;
            public const ushort RussianLatinName = 0x5250;
            public const ushort RhaetoRomanceName = 0x5251;
            public const ushort RouteNumber = 0x5252;
            public const ushort RomanianName = 0x5253;
            public const ushort RussianName = 0x5259;
            public const ushort Scale = 0x5347;
            public const ushort SerboCroatianName = 0x534C;
            public const ushort SignInformation = 0x534D;
            public const ushort SlovakName = 0x534F;
            public const ushort SlovenianName = 0x5350;
            public const ushort SpeedCategory = 0x5354;
            public const ushort AlbanianName = 0x5355;
            public const ushort SerboCroatianLatinName = 0x5356;
            public const ushort SVSType = 0x5358;
            public const ushort SwedishName = 0x535A;
            public const ushort TruckAttribute = 0x5445;
            public const ushort ThaiName = 0x544C;
            public const ushort TraficInfoAttribute = 0x544D;
            public const ushort Telephone = 0x5450;
            public const ushort TMCLocation = 0x5451;
            public const ushort TollRoad = 0x5456;
            public const ushort TurkishName = 0x5459;
            public const ushort ThaiLatinName = 0x545C;
            public const ushort UkrainianName = 0x554F;
            public const ushort UkrainianLatinName = 0x5550;
            public const ushort VietnameseName = 0x564D;
            public const ushort VietnameseLatinName = 0x5650;
            public const ushort VTMask = 0x5658;
            /// <summary>
            /// PostalAddressItem and PostalAddress fall back to AnyLang as the language whenever
            /// none is supplied or a part is absent, including the zip language in the native
            /// constructor.
            /// </summary>
            public const ushort AnyLang = 0x585C;
            public const ushort ChineseName = 0x5A4C;
            public const ushort ChineseLatinName = 0x5A50;
            public const ushort Elevation = 0x5A5E;
            #endregion

            /// <summary>
            /// Passes the code straight to Module1.BIsLanguageCode with no check of its own, so the
            /// answer comes entirely from that call.
            /// </summary>
            public static bool IsLanguageCode(ushort attCode)
            {
                return Module1.BIsLanguageCode(attCode);
            }
        }

        /// <summary>
        /// Values are set explicitly and do not follow declaration order: LambertII is 2 and
        /// LambertI is 3. Code that stores or compares these must use the numeric value, not the
        /// position in the list.
        /// </summary>
        public enum CoordSystem
        {
            Undefined = 0,
            LongLat = 1,
            LambertI = 3,
            LambertII = 2,
            LambertIII = 4,
            LambertIV = 5,
            LambertIIE = 6,
            UTM = 7,
            Lambert93 = 8,
        }

        /// <summary>
        /// Each ISO member's value equals its ISO 8859 part number, and UTF8 is 17. There is no
        /// member for 0, so default(Encoding) is an unnamed value.
        /// </summary>
        public enum Encoding
        {
            ISO_8859_1 = 1,
            ISO_8859_2 = 2,
            ISO_8859_3 = 3,
            ISO_8859_4 = 4,
            ISO_8859_5 = 5,
            ISO_8859_6 = 6,
            ISO_8859_7 = 7,
            ISO_8859_8 = 8,
            ISO_8859_9 = 9,
            ISO_8859_10 = 10,
            ISO_8859_11 = 11,
            ISO_8859_13 = 13,
            ISO_8859_14 = 14,
            ISO_8859_15 = 15,
            ISO_8859_16 = 16,
            UTF8 = 17,
        }

        /// <summary>
        /// All is 0, so an uninitialised WeatherCondition means all conditions.
        /// </summary>
        public enum WeatherCondition
        {
            All = 0,
            Rain = 1,
            Snow = 2,
            Fog = 3,
        }

        /// <summary>
        /// None is 0, so a default SpeedCondition carries no condition.
        /// </summary>
        public enum SpeedCondition
        {
            None = 0,
            Hazmat = 1,
            Trailer = 2,
            Weight = 3,
            Weather = 4,
            VT = 5,
            School = 6,
            Advisory = 7,
        }

        /// <summary>
        /// Only Undefined is given a value. The rest number themselves in order: EURO_I = 1 through
        /// EURO_VI = 6, EURO_EEV = 7, Electric = 8. Inserting a member in the middle would shift
        /// every later value.
        /// </summary>
        public enum VehicleEmissionType
        {
            Undefined = 0,
            EURO_I,
            EURO_II,
            EURO_III,
            EURO_IV,
            EURO_V,
            EURO_VI,
            EURO_EEV,
            Electric
        }

        /// <summary>
        /// Height is 0 even though it is listed after Length (1). After Width = 2, the implicit
        /// values continue as Weight 3, WeightAxle 4, Hazmat 5, Trailer 6, Preferred 7 and
        /// WeightPreferred 8.
        /// </summary>
        public enum TruckRestrictionType
        {
            Length = 1,
            Height = 0,
            Width = 2,
            Weight,
            WeightAxle,
            Hazmat,
            Trailer,
            Preferred,
            WeightPreferred,
        }

        /// <summary>
        /// Undefined through TruckLocal take 0–5. HazmatNRHM then restarts the count at 8, so 6 and
        /// 7 have no name. The following members run on from 9 (HazmatExplosives) to 19
        /// (TouristNature).
        /// </summary>
        public enum PreferredRDType
        {
            Undefined,
            STAA,
            NationalAccess,
            TruckRoute,
            TruckBypass,
            TruckLocal,
            HazmatNRHM = 8,
            HazmatExplosives,
            HazmatPIH,
            HazmatMedical,
            HazmatRadioactive,
            HazmatGeneral,
            TouristScenic,
            TouristHistoric,
            B_Doubles,
            TouristNational,
            TouristRegional,
            TouristNature,
        }

        /// <summary>
        /// Every value is explicit, from 0 to 23, so the members can be reordered without changing
        /// their stored values.
        /// </summary>
        public enum Ellipsoid
        {
            Undefined = 0,
            Airy = 1,
            AustralianNatioan = 2,
            Bessel1841 = 3,
            Bessel1841Nambia = 4,
            Clarke1866 = 5,
            Clarke1880 = 6,
            Everest = 7,
            Fischer1960Mercury = 8,
            Fischer1968 = 9,
            GRS1967 = 10,
            GRS1980 = 11,
            Helmert1906 = 12,
            Hough = 13,
            International = 14,
            Krassovsky = 15,
            ModifiedAiry = 16,
            ModifiedEverest = 17,
            ModifiedFischer1960 = 18,
            SouthAmerican1969 = 19,
            WGS60 = 20,
            WGS66 = 21,
            WGS72 = 22,
            WGS84 = 23,
        }

        /// <summary>
        /// DXF is set to 1. GDF_3_0, GDF_4_0 and SHP follow implicitly as 2, 3 and 4.
        /// </summary>
        public enum SVSSourceFormat
        {
            Undefined = 0,
            DXF = 1,
            GDF_3_0,
            GDF_4_0,
            SHP,
        }

        /// <summary>
        /// This enum shares its name with the AttCode.SVSType constant. Inside AttCode the name
        /// resolves to the ushort constant, so the enum must be reached through Constants.SVSType.
        /// </summary>
        public enum SVSType
        {
            UndefinedClassification = 0,   // the classification system is not defined
            CartoClassification = 1,   // the attribute value corresponds to the of the current cartographic model
        }

        /// <summary>
        /// Values run 0–6 with Pedestrian as the default (0).
        /// </summary>
        public enum TransMode
        {
            Pedestrian = 0,
            PassengerCar = 1,
            Taxi = 2,
            PublicBus = 3,
            DeliveryTruck = 4,
            Bicycle = 5,
            Emergency = 6
        }

        /// <summary>
        /// The backing type is byte, so every value must stay within 0–255. The current members use
        /// 0–10.
        /// </summary>
        public enum PedestrianType : byte
        {
            Undefined = 0,
            Zone = 1,
            Hiking = 2,
            UnpavedRoad = 3,
            RoughRoad = 4,
            PoorConditionRoad = 5,
            Stairs = 6,
            Tunnel = 7,
            Elevator = 8,
            Escalator = 9,
            Footbridge = 10,
        }

        /// <summary>
        /// FixedFee is 0, so a default TollType reads as a fixed fee rather than as unknown.
        /// </summary>
        public enum TollType
        {
            FixedFee = 0,          // fee includes all exits use
            ObtainTicket = 1,       // the driver gets a ticket when entering, and pays when exiting
            PayPerTicket = 2,       // the driver gets a ticket when entering, and pays as many times as the number of tickets
            Electronic = 3,
        }

        /// <summary>
        /// Each member is a single bit, so methods can be combined: Cash | CreditCard is 0x05.
        /// Undefined is 0 and means no bit is set. Enum.HasFlag(Undefined) is true for every value,
        /// so an empty set has to be tested by comparing with 0.
        /// </summary>
        [Flags]
        public enum MethodOfPayment
        {
            Undefined = 0,
            Cash = 0x01,
            BankCard = 0x02,
            CreditCard = 0x04,
            PassOrSubscription = 0x08,
            Transponder = 0x10,
            VideoTollCharge = 0x20,
            ExactCash = 0x40,
            TravelCard = 0x80,
        }

        /// <summary>
        /// Values are explicit, 0–12, with Undefined as the default.
        /// </summary>
        public enum TollVehicleCategory
        {
            Undefined = 0,
            Motorcycle = 1,
            Automobile = 2,
            Truck = 3,
            MotorHome = 4,
            MiniBus = 5,
            Bus = 6,
            Sidecar = 7,
            Tricycle = 8,
            DeliveryTruck = 9,
            Snowmobile = 10,
            PickUp = 11,
            Tractor = 12,
        }

        /// <summary>
        /// None is 0, so a default TaxCategory means no category.
        /// </summary>
        public enum TaxCategory
        {
            None = 0,
            Category_I = 1,
            Category_II = 2,
            Category_III = 3,
        }

        #endregion
    }
}
