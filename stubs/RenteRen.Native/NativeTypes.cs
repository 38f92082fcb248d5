// Stand-in for the native C++ map engine behind the RenteRen wrapper: its classes and structures,
// which the wrapper only holds by pointer, and their calls. No engine is present: the types are
// opaque, a manager is an empty block, and every query finds nothing (no map, licence, form, item).
using Platform;

public unsafe struct CBForm
{
    public static uint GetNbForms(TB_FORM_PARAMETERS* formParams, uint nbFormParams) { return 0; }
    public static CBForm* Create(TB_FORM_PARAMETERS* formParams, uint index, bool withAttributes) { return null; }
    public static int GetType(CBForm* form) { return 0; }
    public static uint GetNbAttributes(CBForm* form, bool withMeta) { return 0; }
    public static string GetStringAttribute(CBForm* form, uint index, ushort* code) { *code = 0; return null; }
    public static bool IsEqual(CBForm* form1, CBForm* form2) { return form1 == form2; }
    public static CBForm* Clone(CBForm* form, bool copyAttributes) { return null; }
    public static int GetNbPoints(CBForm* form, int part) { return 0; }
    public static void GetPoint(CBForm* form, int part, int index, int* x, int* y) { *x = 0; *y = 0; }
    public static void Delete(CBForm* form) { }
}

public unsafe struct CBSVS
{
    public static void Delete(CBSVS* svs) { }
}

public unsafe struct CBSVSMgr
{
    public static CBSVSMgr* Create(int memType, ushort cacheSize) { return (CBSVSMgr*)M.alloc(1); }
    public static uint GetGeoScale(CBSVSMgr* mgr) { return 0; }
    /// <summary>Error 2: the map cannot be opened.</summary>
    public static CBSVS* Open(CBSVSMgr* mgr, string fileName, string key, int* error) { *error = 2; return null; }
    public static void CloseAll(CBSVSMgr* mgr) { }
    public static void Delete(CBSVSMgr* mgr) { M.free(mgr); }
}

public unsafe struct CBLicenseMgr
{
    /// <summary>Refuses every licence: error 1, invalid.</summary>
    public static bool LoadLicense(byte[] data, string doubleDecryptionKey, int* error) { *error = 1; return false; }
}

public unsafe struct CBSVSCursor
{
    public struct TB_FILTER_CALLBACKS { }

    public static bool MoveNext(CBSVSCursor* cursor) { return false; }
    public static void Reset(CBSVSCursor* cursor) { }
    public static void Delete(CBSVSCursor* cursor) { }
}
public struct CBProjection { }
public unsafe struct CBPlanner
{
    public static void SetRoadBlock(CBPlanner* planner, CBGeoRoadLocation* location, float ponderation, bool uniDirectional, int type) { }
    /// <summary>Plans nothing: no road network is loaded.</summary>
    public static bool PlanRoutes(CBPlanner* planner, CBGeoRoadLocation** via, int count, int transMode, byte criteria, bool useStartAngle, bool avoidUTurns, bool mergeRoutes, bool keepPreviousRoutes) { return false; }
    public static CBRoute* GetRoute(CBPlanner* planner, int index) { return null; }
    public static void Delete(CBPlanner* planner) { }
}

public unsafe struct CBRoute
{
    public static CBRouteSheet* BuildRouteSheet(CBRoute* route, string codeLang, int verbosity) { return null; }
}

public unsafe struct CBRouteSheet
{
    public static void Delete(CBRouteSheet* routeSheet) { }
}

public unsafe struct CBRoadNetwork
{
    public static bool Build(CBRoadNetwork* network, bool minimizeMemory, string cacheFileName) { return false; }
}
public unsafe struct CBTripOptimizer
{
    private ushort mNbInputLocations;

    public ushort getNbInputLocations()
    {
        return mNbInputLocations;
    }

    public static bool PlanOptimizedRound(CBTripOptimizer* optimizer, int transMode, byte criteria, int tripMode, int searchMode, bool avoidUTurns) { return false; }
}
public unsafe struct CBGeoRoadLocation
{
    /// <summary>Side of the road: 1 right, -1 left, 0 none.</summary>
    public int side;
    public short angle;

    public static void Delete(CBGeoRoadLocation* roadLoc) { }
}

public unsafe struct CBGeoDecoder
{
    public static CBGeoDecoder* Create(CBSVSMgr* svsMgr) { return (CBGeoDecoder*)M.alloc(1); }
    /// <summary>Decodes nothing: no object lies near any position.</summary>
    public static uint Find(CBGeoDecoder* decoder, int x, int y, int radius) { return 0; }
    public static uint GetClassID(CBGeoDecoder* decoder, uint item) { return 0; }
    public static TB_FORM_PARAMETERS* GetFormParams(CBGeoDecoder* decoder, uint item) { return null; }
    public static uint GetNbFormParams(CBGeoDecoder* decoder, uint item) { return 0; }
    public static uint GetNbAttributes(CBGeoDecoder* decoder, uint item) { return 0; }
    public static string GetStringAttribute(CBGeoDecoder* decoder, uint item, uint index, ushort* code) { *code = 0; return null; }
    public static void Delete(CBGeoDecoder* decoder) { M.free(decoder); }
}

public unsafe struct CBGeoCoder
{
    public static uint Find(CBGeoCoder* geoCoder, CBAddress* address, uint maxNbItems) { return 0; }
    public static uint GetClassID(CBGeoCoder* geoCoder, uint row) { return 0; }
    public static uint GetMatchError(CBGeoCoder* geoCoder, uint row) { return 0; }
    public static void Delete(CBGeoCoder* geoCoder) { }
}

public unsafe struct CBAddressLocator
{
    public static int GetLastError(CBAddressLocator* locator) { return 0; }
    public static uint GetClassID(CBAddressLocator* locator, uint itemIdx) { return 0; }
    public static bool MoreItems(CBAddressLocator* locator) { return false; }
    public static void Delete(CBAddressLocator* locator) { }
}
public unsafe struct CBAddress
{
    public sbyte* country;
    public sbyte* city;
    public sbyte* zip;
    public sbyte* place;
    public EB_LANGUAGE_CODE eCtyCode;
    public EB_LANGUAGE_CODE eCityCode;
    public EB_LANGUAGE_CODE ePlaceCode;
    public PlaceEStreet sPlaceEStreet;

    public struct PlaceEStreet
    {
        public int placeEStreet;
    }
}
public unsafe struct CBFleetMgr
{
    public static CBFleetMgr* Create(CBSVSMgr* svsMgr) { return (CBFleetMgr*)M.alloc(1); }
    public static short AddState(CBFleetMgr* mgr, uint category, byte stateCode, string fileName, int transparentColor) { return -1; }
    public static CBStatePOI* CreateStatePOI(CBFleetMgr* mgr, uint category, int x, int y, byte state) { return null; }
    public static CBSecurityZone* CreateSecurityZone(CBFleetMgr* mgr, uint classID, int[] coords, ushort distance, int color, byte transparency) { return null; }
    public static CBRouteForm* CreateRoute(CBFleetMgr* mgr, uint classID, CBRoute* route, bool withInstructions) { return null; }
    public static void Delete(CBFleetMgr* mgr) { M.free(mgr); }
}

public unsafe struct CBDynamicForm
{
    public static uint GetNbAttributes(CBDynamicForm* form, bool readOnlyModel) { return 0; }
    public static string GetStringAttribute(CBDynamicForm* form, uint index, bool readOnlyModel, ushort* code) { *code = 0; return null; }
    public static bool SetAttribute(CBDynamicForm* form, ushort attCode, string value, bool readOnlyModel) { return false; }
}

public unsafe struct CBDynamicPOI
{
    public static void SetLabel(CBDynamicPOI* poi, string label, bool readOnlyModel) { }
    public static string GetLabel(CBDynamicPOI* poi, bool readOnlyModel) { return null; }
}
public struct CBStatePOI { }
public struct CBSecurityZone { }
public struct CBRouteForm { }
public struct CBPolyline { }
public unsafe struct CBView
{
    public static CBView* Create(CBSVSMgr* svsMgr, CBGraphicChart* chart, ushort maxNbTexts, bool drawTexts, int renderer) { return (CBView*)M.alloc(1); }
    public static void Redraw(CBView* view) { }
    public static void Refresh(CBView* view, int x, int y, int width, int height) { }
    public static void DrawImage(CBView* view, RenteRenCs.CBImage* image, short destX, short destY, short srcX, short srcY, short width, short height) { }
    public static void Delete(CBView* view) { M.free(view); }
}
public unsafe struct CBGraphicChart
{
    public static CBGraphicChart* Load(string fileName, bool strictMode, string baseDirectory) { return (CBGraphicChart*)M.alloc(1); }
    public static bool LoadFontMapping(sbyte* fileName) { return true; }
    public static void CleanupFontMapping() { }
    public static void SetBkgndBrush(CBGraphicChart* chart, void* brush) { }
    public static void SetDefaultFont(CBGraphicChart* chart, void* font) { }
    public static void Delete(CBGraphicChart* chart) { M.free(chart); }
    /// <summary>Pens, brushes and fonts: none is made; 255 is the invalid resource type.</summary>
    public static void* CreatePen(int color, ushort width, bool closed) { return null; }
    public static void* CopyResource(void* resource) { return null; }
    public static int GetResourceType(void* resource) { return 255; }
    public static void DeleteResource(void* resource) { }
}
public unsafe struct CBVehicleProfile
{
    public static CBVehicleProfile* Create() { return (CBVehicleProfile*)M.alloc(1); }
}
public unsafe struct CBVector
{
    public static uint GetSize(CBVector* vector) { return 0; }
    public static uint GetClassID(CBVector* vector, uint index) { return 0; }
    public static string GetItem(CBVector* vector, uint index, ushort* matchErr) { *matchErr = 0; return null; }
    public static void Delete(CBVector* vector) { }
}
public struct CBClipZone { }
public unsafe struct CBCartoBuilder
{
    public static byte[] Dump(CBCartoBuilder* builder, string lockKey, string comment, bool stateLess) { return null; }
}
public struct TB_FORM_PARAMETERS { }
public struct TB_MATCH_ATT_DATA { }
public struct TB_COND_SPEED_LIMIT { }
public struct TB_2D_RECT { }
public struct HDC__ { }
public struct tagRECT { }
public enum EB_LANGUAGE_CODE : ushort { }
public enum TollAvoidCountry { }
public enum TollNetwork { }
public enum TollSpecArea { }


namespace RenteRenCs
{
    public unsafe struct CBView
    {
        public static void Redraw(CBView* view) { }
        public static void DrawImage(CBView* view, CBImage* image, short destX, short destY, short srcX, short srcY, short width, short height) { }
    }

    public unsafe struct CBImage
    {
        public static CBImage* Load(string fileName, int transparentColor) { return null; }
        public static CBImage* Clone(CBImage* image) { return null; }
    }

    public struct TB_2D_RECT { }
}
