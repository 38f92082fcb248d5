namespace RenteRen.Routing
{
    /// <summary>
    /// Type of Ponderation that helps Optimizer to compute trips with different vehicles or routes.
    /// </summary>
     public enum PonderationType
    {
        AllPond = 0, // Advanced Ponderation for the Land Vehicle Router
        CalPond = 1, // Standard (Calibrated) Ponderation for the Land Vehicle Router
        ETAPond = 2, // Simple Ponderation for creating ETA-tables
    }

    public enum RoadType
    {
        AllRoad = 0,     //All roads incl ferries.
        Pedestrian = 1,          //Pedestrian only.
        Roundabout = 2,        //Roundabout.
        SlipRoad = 3,             //Slip road.
        /// <summary>
        /// Default sits between the specific road classes, so its number, not its position, is what
        /// the engine reads.
        /// </summary>
        Default = 4,
        Motorway = 5,             //Highway.
        Ferry = 6                //Ferry connection.
    }

    /// <summary>
    /// Backed by sbyte so each value fits one signed byte; Yes and No are the character codes of
    /// 'Y' and 'N', so a flag read as a character compares directly.
    /// </summary>
    public enum TollCat : sbyte
    {
        Undefined = 0,
        Yes = (sbyte)'Y',
        No = (sbyte)'N',
    }

    /// <summary>
    /// Values 1 to 18 are preferred-road categories and 19 to 25 physical or legal attributes; All
    /// (26) stands for the whole set, so new members must go before it and its value be updated.
    /// </summary>
    public enum RoadAttribute
    {
        PreferredUndefined = 0, 
            PreferredSTAA = 1, /**< The road segment is appropriate for trucks according to the Surface Transportation Assistance Act. */
            PreferredNationalAccess = 2, /**< The road segment has been preferred outside urban areas on special purpose bridges. */
            PreferredTruckRoute = 3, /**< The road segment is included in a nationally defined truck route. */
            PreferredTruckBypass = 4, /**< The road segment does not allow local truck traffic but is suitable for other trucks. */
            PreferredTruckLocal = 5, /**< The road segment does not allow trucks except for local deliveries. */
            PreferredHazmatNRHM = 6, /**< The road segment is suitable for transporting Nuclear, Biological or Chemically sensitive materials. */
            PreferredHazmatExplosives = 7, /**< The road segment is suitable for transporting explosives. */
            PreferredHazmatPIH = 8, /**< The road segment is suitable for transporting Poison Inhalation Hazards. */
            PreferredHazmatMedical = 9, /**< The road segment is suitable for transporting medical waste. */
            PreferredHazmatRadioactive = 10, /**< The road segment is suitable for transporting radioactive material. */
            PreferredHazmatGeneral = 11, /**< The road segment is suitable for transporting dangerous goods of most classes. */
            PreferredTouristScenic = 12, /**< The road segment has been preferred because it takes you through nice scenery. */
            PreferredTouristHistoric = 13, /**< The road segment has been preferred because it takes you past some historic landmarks. */
            PreferredB_Doubles = 14, /**< The road segment has been preferred because it allows B-doubles. */
            PreferredTouristNational = 15, /**< The road segment has been preferred because it takes you through a national landmark. */
            PreferredTouristRegional = 16, /**< The road segment has been preferred because it takes you through a regional landmark. */
            PreferredTouristNature = 17, /**< The road segment has been preferred because it is located within an area of natural interest. */
            PreferredWeightDependent = 18, /**< Admitted according to the vehicle weight. */
            TollRoad = 19, /**< The road segment is toll road. */
            BuiltUpArea = 20, //The road is located within an urban area.
            Tunnel = 21, //The segment of the road runs through a man made tunnel.
            Bridge = 22, //The segment of the road is a bridge.
            Tax = 23, //The road segment is a road with a special vehicle tax.
            CarPool = 24, //The road segment requires more than one passenger in a vehicle.
            DualCarriageway = 25, //The road is a dual-carriageway
            All = 26 // Used to encapsulate a mask of all possibilities.
    }
}
