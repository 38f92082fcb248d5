namespace Lantedor.QualaZo.Common.Entities
{
  /// <summary>
  /// Type of Plate List download request
  /// </summary>
  public enum PlateListUpdateType
  {

    /// <summary>
    /// Update not required
    /// </summary>
    NoUpdate,

    /// <summary>
    /// The plate list is an extension of the on patroller plate list. 
    /// This implies also that the patroller cache will not be refeshed by the download request.
    /// These plates when read will appear as blue Manual Hot List Hits.
    /// </summary>
    Delta,

    /// <summary>
    /// The plate list is an entire update for the on patroller plate list. 
    /// This implies also that the patroller cache will be refeshed by the download request; 
    ///  the patroller past hit will be merged with the Hot list hit. 
    /// These plates when read will appear as red hot list hits.        
    /// </summary>
    Full
  }
}
