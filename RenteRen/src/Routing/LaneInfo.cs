using System;
using System.Runtime.InteropServices;

namespace RenteRen.Routing
{
	/// <summary>
	/// Lane info is a short-hand means for representing the current
	/// lane configuration (the <see cref="Route"/> <see cref="RouteInstruction"/>
	/// collection). This facility is only available for road network data
	/// storages that support the necessary information.
	/// </summary>
 	public class LaneInfo : ICloneable
	{
		/// <summary>
		/// LaneInfo data (possibly delta-compressed.
		/// </summary>
		private byte[] mData;

#region ICloneable Members
		/// <summary>
		/// Copy this object
		/// </summary>
		public virtual object Clone() 
		{
			// The byte array is shared with the copy, not duplicated.
			return new LaneInfo(this.mData);
		}
#endregion

		/// <summary>
		/// Number of lanes on the roadway.
		/// </summary>
		public ushort Count 
		{
			get 
			{
				// The lane count is held in the low 4 bits of the first byte, so it is always 0 to
				// 15.
				return (ushort)(mData[0] & 15);
			}
		}

		/// <summary>
		/// Is this <paramref name="laneIdx"/> a valid lane?
		/// </summary>
		[return: MarshalAsAttribute(UnmanagedType.U1)]
		public bool IsValid(ushort laneIdx) 
		{
			// The bytes for each lane start at index 1. Bit 0 is the valid flag. Indexes at or
			// above Count are reported as invalid without reading the array.
			return ((laneIdx < Count) && (mData[laneIdx + 1] & 1)>0)? true: false;
		}

		/// <summary>
		/// Direction the lane is pointing in.
		/// </summary>
        /// <remarks>The interpretation of the possible lane directions is:
        /// <list type="table">
        /// <listheader><term>Lane Direction Type</term><description>Interpretation</description></listheader>
        /// <item><term>LEFT_FORWARD_RIGHT</term><description>left, forward and right</description></item>
        /// <item><term>LEFT_FORWARD</term><description>left and forward</description></item>
        /// <item><term>LEFT_RIGHT</term><description>left and right</description></item>
        /// <item><term>LEFT</term><description>left</description></item>
        /// <item><term>FORWARD_RIGHT</term><description>right and forward</description></item>
        /// <item><term>FORWARD</term><description>forward</description></item>
        /// <item><term>RIGHT</term><description>right</description></item>
        /// </list>
        /// A non-valid lane ("U-turn") is indicated with a zero, although this value of
        /// the LaneDirection enumeration is never used since it is obtainable by checking
        /// the result of the <see cref="LaneInfo.IsValid"/> method.
        /// </remarks>
		public LaneDirection Getdirection(ushort laneIdx) 
		{
			// Reads the array without checking against Count, so laneIdx must be below Count.
			byte lanedata = mData[laneIdx + 1];
			// Folds the bits into the enum. Any of bits 5-7 gives left (4), bit 4 gives forward
			// (2), and any of bits 1-3 gives right (1). For example, 0x30 gives 4|2 = 6,
			// LeftForward.
			return (LaneDirection)((((lanedata & 0xE0)>0) ? 4 : 0) |
				(((lanedata & 0x10)>0) ? 2 : 0) |
				(((lanedata & 0x0E)>0) ? 1 : 0));
		}

		/// <summary>
		/// Is this lane pointing left?
		/// </summary>
		[return: MarshalAsAttribute(UnmanagedType.U1)]
		public bool IsLeft(ushort laneIdx) 
		{
			// 0xE0 covers the slight (32), straight (64) and sharp (128) left bits tested below.
			return ((laneIdx < Count) && (mData[laneIdx + 1] & 0xE0)>0) ? true : false;
		}

		/// <summary>
		/// Is this lane pointing slightly left?
		/// </summary>
		[return: MarshalAsAttribute(UnmanagedType.U1)]
		public bool IsSlightLeft(ushort laneIdx) 
		{
			return ((laneIdx < Count) && (mData[laneIdx + 1] & 32) > 0) ? true : false;
		}

		/// <summary>
		/// Is this lane pointing straight left?
		/// </summary>
		[return: MarshalAsAttribute(UnmanagedType.U1)]
		public bool IsStraightLeft(ushort laneIdx) 
		{
			return ((laneIdx < Count) && (mData[laneIdx + 1] & 64) > 0) ? true : false;
		}

		/// <summary>
		/// Is this lane pointing sharply left?
		/// </summary>
		[return: MarshalAsAttribute(UnmanagedType.U1)]
		public bool IsSharpLeft(ushort laneIdx) 
		{
			return ((laneIdx < Count) && (mData[laneIdx + 1] & 128) > 0) ? true : false;
		}

		/// <summary>
		/// Is this lane pointing forward?
		/// </summary>
		[return: MarshalAsAttribute(UnmanagedType.U1)]
		public bool IsForward(ushort laneIdx) 
		{
			return ((laneIdx < Count) && (mData[laneIdx + 1] & 16) > 0) ? true : false;
		}

		/// <summary>
		/// Is this lane pointing right?
		/// </summary>
		[return: MarshalAsAttribute(UnmanagedType.U1)]
		public bool IsRight(ushort laneIdx)
		{
			// 0x0E covers the sharp (2), straight (4) and slight (8) right bits tested below.
			return ((laneIdx < Count) && (mData[laneIdx + 1] & 0x0E) > 0) ? true : false;
		}

		/// <summary>
		/// Is this lane pointing slightly right?
		/// </summary>
		[return: MarshalAsAttribute(UnmanagedType.U1)]
		public bool IsSlightRight(ushort laneIdx) 
		{
			return ((laneIdx < Count) && (mData[laneIdx + 1] & 8) > 0) ? true : false;
		}

		/// <summary>
		/// Is this lane pointing straight right?
		/// </summary>
		[return: MarshalAsAttribute(UnmanagedType.U1)]
		public bool IsStraightRight(ushort laneIdx) 
		{
			return ((laneIdx < Count) && (mData[laneIdx + 1] & 4) > 0) ? true : false;
		}

		/// <summary>
		/// Is this lane pointing sharply right?
		/// </summary>
		[return: MarshalAsAttribute(UnmanagedType.U1)]
		public bool IsSharpRight(ushort laneIdx) 
		{
			return ((laneIdx < Count) && (mData[laneIdx + 1] & 2) > 0) ? true : false;
		}

		/// <summary>
		/// Initialization constructor used internally.
		/// </summary>
		/// <param name="laneData">Array of lane information (as byte data).</param>
		internal LaneInfo(byte[] laneData) 
		{
			// Byte 0 must be present for Count. A null array leaves Count throwing.
			this.mData = laneData;
		}

		/// <summary>
		/// Default constructor used internally.
		/// </summary>
		internal LaneInfo() 
		{ 
			this.mData = null; 
		}

		/// <summary>
		/// Directions a lane may be pointing in.
		/// </summary>
        /// <value><list type="table">
        /// <listheader><term>Lane Direction Type</term><description>Interpretation</description></listheader>
        /// <item><term>LEFT_FORWARD_RIGHT</term><description>left, forward and right</description></item>
        /// <item><term>LEFT_FORWARD</term><description>left and forward</description></item>
        /// <item><term>LEFT_RIGHT</term><description>left and right</description></item>
        /// <item><term>LEFT</term><description>left</description></item>
        /// <item><term>FORWARD_RIGHT</term><description>right and forward</description></item>
        /// <item><term>FORWARD</term><description>forward</description></item>
        /// <item><term>RIGHT</term><description>right</description></item>
        /// </list></value>
        /// <remarks>A non-valid lane ("U-turn") is indicated with a zero, although this value of
        /// the LaneDirection enumeration is never used since it is obtainable by checking
        /// the result of the <see cref="LaneInfo.IsValid"/> method.
        /// </remarks>
		public enum LaneDirection 
		{
			/// <summary>
			/// Lane points left and forward and right
			/// </summary>
			LeftForwardRight = 7,
			/// <summary>
			/// Lane points left(ish) and forward
			/// </summary>
			LeftForward = 6,
			/// <summary>
			/// Lane points left(ish) and right(ish)
			/// </summary>
			LeftRight = 5,
			/// <summary>
			/// Lane points left(ish)
			/// </summary>
			Left = 4,
			/// <summary>
			/// Lane points forward and right(ish)
			/// </summary>
			ForwardRight = 3,
			/// <summary>
			/// Lane points forward
			/// </summary>
			Forward = 2, 
			/// <summary>
			/// Lane points right(ish)
			/// </summary>
			Right = 1,
		}; 
	}

	/// <summary>
	/// A *route instruction* is a *single instruction* w/in a complete route
	/// instruction collection (a navigation instruction). A route
	/// instruction collection (which makes up a directions set) is
	/// composed of a number of these <see cref="RouteInstruction"/> objects.
    /// <para>Each <see cref="RouteInstruction"/> consists of:
    /// <list type="table">
    /// <listheader><term>Parameter</term><description>Default Value</description></listheader>
    /// <item><term><see cref="RouteInstruction.ManoeuvreCode"/></term><description><see cref="Manoeuvre.Straight"/></description></item>
    /// <item><term><see cref="RouteInstruction.InstructionCode"/></term><description><see cref="Instruction.Follow"/></description></item>
    /// <item><term><see cref="RouteInstruction.JunctionCode"/></term><description><see cref="JunctionType.Default"/></description></item>
    /// <item><term><see cref="RouteInstruction.BearingInfo"/></term><description><see cref="Bearing.NoBearing"/></description></item>
    /// <item><term><see cref="RouteInstruction.RoundAboutExitNumber"/></term><description>0</description></item>
    /// <item><term><see cref="RouteInstruction.LeftStreetCount"/></term><description>0</description></item>
    /// <item><term><see cref="RouteInstruction.RightStreetCount"/></term><description>0</description></item>
    /// <item><term><see cref="RouteInstruction.FromAngle"/></term><description>0, undefined angle</description></item>
    /// <item><term><see cref="RouteInstruction.FromName"/></term><description>empty character string</description></item>
    /// <item><term><see cref="RouteInstruction.ToName"/></term><description>empty character string</description></item>
    /// <item><term><see cref="RouteInstruction.FromPhoneme"/></term><description>empty character string</description></item>
    /// <item><term><see cref="RouteInstruction.ToPhoneme"/></term><description>empty character string</description></item>
    /// <item><term><see cref="RouteInstruction.ToRN"/></term><description>empty character string</description></item>
    /// <item><term><see cref="RouteInstruction.ToON"/></term><description>empty character string</description></item>
    /// <item><term><see cref="RouteInstruction.ToSI"/></term><description>empty character string</description></item>
    /// <item><term><see cref="RouteInstruction.ToRNPhoneme"/></term><description>empty character string</description></item>
    /// <item><term><see cref="RouteInstruction.ToONPhoneme"/></term><description>empty character string</description></item>
    /// <item><term><see cref="RouteInstruction.ToSIPhoneme"/></term><description>empty character string</description></item>
    /// <item><term><see cref="RouteInstruction.ClassID"/></term><description>0</description></item>
    /// <item><term><see cref="RouteInstruction.Length"/></term><description>0</description></item>
    /// <item><term><see cref="RouteInstruction.Time"/></term><description>0</description></item>
    /// <item><term><see cref="RouteInstruction.Point"/></term><description>(0&lt;INT32&gt;,0&lt;INT32&gt;) location</description></item>
    /// <item><term><see cref="RouteInstruction.Lane"/></term><description>n/a (null)</description></item>
    /// </list>
    /// The methods of the routing interface will return zero if the attribute in question is not supported.
    /// </para>
    /// </summary>
	public sealed class RouteInstruction
	{
          /// <summary>
		/// Manoeuvre codes for an instruction
		/// </summary>
		public enum Manoeuvre 
		{
			/// <summary>where 0 is defined</summary>
			Straight = 0, 
			/// <summary>where 1 is defined</summary>
			SlightLeft = 1, 
			/// <summary>where 2 is defined</summary>
			Left = 2, 
			/// <summary>where 3 is defined</summary>
			SharpLeft = 3, 
			/// <summary>where 4 is defined</summary>
			UTurn = 4, 
			/// <summary>where 5 is defined</summary>
			SharpRight = 5, 
			/// <summary>where 6 is defined</summary>
			Right = 6, 
			/// <summary>where 7 is defined</summary>
			SlightRight = 7,
		};

		/// <summary>
		/// Instructions for a route.
		/// </summary>
		public enum Instruction 
		{
  			/// <summary> Take your route number instruct </summary>
			FollowSign = 1,
  			/// <summary> Follow on your next instruction </summary>
			Follow = 0,
  			/// <summary> Enter an approach ramp for access to a motorway (as soon as practicable) </summary>
			TakeRamp = 8,
  			/// <summary> Exit a car carrying ferry (as soon as practicable) </summary>
			LeaveFerry = 7,
  			/// <summary>  Board a ferry (as soon as practicable) </summary>
			TakeFerry = 6,
  			/// <summary> Exit a traffic circle (roundabout) (as soon as practicable) </summary>
			ExitRoundabout = 5,
			/// <summary> Enter a traffic circle (roundabout) (as soon as practicable) </summary>
			EnterRoundabout = 4,
			/// <summary> Exit a motorway (as soon as practicable) </summary>
			ExitMotoway = 3,
			/// <summary> Enter a motorway (as soon as practicable) </summary>
			EnterMotorway = 2,
			/// <summary> Stop </summary>
			Stop = 9
		};

		/// <summary>
		/// Junction types
		/// </summary>
		public enum JunctionType 
		{
  			/// <summary> No type </summary>
			Default = 0, 
			/// <summary> A type of junction </summary>
			Bifurcation = 1, 
			/// <summary> A type of junction </summary>
			ExitLeft = 2, 
			/// <summary> A type of junction </summary>
			ExitRight = 3
		};

		/// <summary>
		/// Declares what/where to bear when approaching the instruction
		/// </summary>
		public enum Bearing 
		{
			/// <summary>There is no bear instruction</summary>
			NoBearing = 0, 
			/// <summary>The stop must be on the left side</summary>
			BearLeft = -1,
			/// <summary>The stop must be on the right side</summary>
			BearRight = 1
		};

#region Internal member data

  		/// <remarks>Type of manoeuvre instructed with this instruction.</remarks>
		internal Manoeuvre mManoeuvre;	
		/// <remarks>High level instruction code for this instruction.</remarks>
		internal Instruction mInstruction;	
		/// <remarks>High level type of the junction instructed with this instruction.</remarks>
		internal JunctionType mJunctionType;	
		/// <remarks>Whether or not to bear when approaching this instruction.</remarks>
		internal Bearing mBear;	
		/// <remarks>Exit number to take when roundabout's instruction.</remarks>
		internal byte mRoundAboutExitNumber;	
		/// <remarks>Exit street count, number of streets to avoid to left.</remarks>
		internal ushort mLeftStreetCount;	
		/// <remarks>Exit street count, number of streets to avoid to right.</remarks>
		internal ushort mRightStreetCount;	
		/// <remarks>Angle of the previous link.</remarks>
		internal short mFromAngle;	
		/// <remarks>Name of the current road.</remarks>
		internal string mFromName;	
		/// <remarks>Name of the next road.</remarks>
		internal string mToName;	
		/// <remarks>Text-to-speech dependent phoneme of the current road.</remarks>
		internal string mFromPhon;	
		/// <remarks>Text-to-speech dependent phoneme of the current road.</remarks>
		internal string mToPhon;	
		/// <remarks>Route number for the next road.</remarks>
		internal string mToRN;	
		/// <remarks>Street number for the next address.</remarks>
		internal string mToON;	
		/// <remarks>Signage information (aka, tertiary number) for the next address (usually text-to-speech dependent).</remarks>
		internal string mToSI;	
		/// <remarks>Text-to-speech independent form, route number for the next road.</remarks>
		internal string mToRNPhon;	
		/// <remarks>Text-to-speech dependent phoneme, street number for the next address.</remarks>
		internal string mToONPhon;	
		/// <remarks>Text-to-speech dependent phoneme for signaage information, tertiary number for the next address.</remarks>
		internal string mToSIPhon;	
		/// <remarks>GalvaZa's network layer class for the next road.</remarks>
		internal uint mClassID;	
		/// <remarks>Stretch distance to the next instruction.</remarks>
		internal uint mLength;	
		/// <remarks>Expected time to reach the instruction from the beginning of the route.</remarks>
		internal uint mTime;	
		/// <remarks>Location of the instruction.</remarks>
		internal GeoPoint mPoint;	
		/// <remarks>Lane configuration for the first link up to the next instruction.</remarks>
		internal LaneInfo mLaneInfo;	
		/// <remarks>Encoded signage information for this route instruction.</remarks>
		internal ulong mSignInfo;
#endregion

		/// <summary>
		/// Type of manoeuvre.
		/// </summary>
		public Manoeuvre ManoeuvreCode 
		{ 
			get { return mManoeuvre; } 
		}

		/// <summary>
		/// High level instruction.
		/// </summary>
		public Instruction InstructionCode 
		{ 
			get { return mInstruction; } 
		}

		/// <summary>
		/// Type of junction.
		/// </summary>
		public JunctionType JunctionCode 
		{ 
			get { return mJunctionType; } 
		}

		/// <summary>
		/// Whether or not to bear when approaching the instruction.
		/// </summary>
		public Bearing BearingInfo 
		{ 
			get { return mBear; } 
		}

		/// <summary>
		/// Exit number to take when roundabout's instruction.
		/// </summary>
		public byte RoundAboutExitNumber 
		{ 
			get { return mRoundAboutExitNumber; } 
		}

		/// <summary>
		/// Exit street count, number of streets to avoid to the left.
		/// </summary>
		public ushort LeftStreetCount 
		{ 
			get { return mLeftStreetCount; } 
		}

		/// <summary>
		/// Exit street count, number of streets to avoid to the right.
		/// </summary>
		public ushort RightStreetCount 
		{ 
			get { return mRightStreetCount; } 
		}

		/// <summary>
		/// Angle of the previous link.
		/// </summary>
		public short FromAngle 
		{ 
			get { return mFromAngle; } 
		}

		/// <summary>
		/// Name of the current road.
		/// </summary>
		public string FromName 
		{ 
			get { return mFromName; } 
		}

		/// <summary>
		/// Name of the next road.
		/// </summary>
		public string ToName 
		{ 
			get { return mToName; } 
		}

		/// <summary>
		/// Text-to-speech dependent phoneme of the current road.
		/// </summary>
		public string FromPhoneme 
		{ 
			get { return mFromPhon; } 
		}

		/// <summary>
		/// Text-to-speech dependent phoneme of the next road.
		/// </summary>
		public string ToPhoneme 
		{ 
			get { return mToPhon; } 
		}

		/// <summary>
		/// Route number of next road.
		/// </summary>
		public string ToRN 
		{ 
			get { return mToRN; } 
		}

		/// <summary>
		/// Text-to-speech independent form, route number for the next road.
		/// </summary>
		public string ToRNPhoneme 
		{ 
			get { return mToRNPhon; } 
		}

		/// <summary>
		/// Street number for the next address.
		/// </summary>
		public string ToON 
		{ 
			get { return mToON; } 
		}

		/// <summary>
		/// Text-to-speech dependent phoneme, street number for the next address.
		/// </summary>
		public string ToONPhoneme 
		{ 
			get {return mToONPhon; } 
		}

		/// <summary>
		/// Signage information for the next address (usually text to speech dependent).
		/// </summary>
		public string ToSI 
		{ 
			get { return mToSI; } 
		}

		/// <summary>
		///  Text-to-speech dependent phoneme for signage information, tertiary number for the next address.
		/// </summary>
		public string ToSIPhoneme 
		{ 
			get { return mToSIPhon; } 
		}

		/// <summary>
		/// Class for the next road.
		/// </summary>
		public uint ClassID 
		{ 
			get { return mClassID; } 
		}

		/// <summary>
		/// Metric distance to the next instruction.
		/// </summary>
		public uint Length 
		{ 
			get { return mLength; } 
		}

		/// <summary>
		/// Expected time to reach the instruction from the beginning of the route.
		/// </summary>
		public uint Time 
		{ 
			get { return mTime; } 
		}

		/// <summary>
		/// Location of the instruction.
		/// </summary>
		public GeoPoint Point 
		{ 
			get { return mPoint; } 
		}

		/// <summary>
		/// Lane configuration for the first link of this instruction.
		/// </summary>
		public LaneInfo Lane 
		{ 
			get { return mLaneInfo; } 
		}

		/// <summary>
		/// Default (internal) constructor
		/// </summary>
		internal RouteInstruction() 
		{
			// These defaults match the table in the class summary. The routing interface leaves
			// them at zero or empty when an attribute is not supported.
			mManoeuvre = Manoeuvre.Straight; 
			mInstruction = Instruction.Follow; 
			mJunctionType = JunctionType.Default; 
			mBear = Bearing.NoBearing;
			mRoundAboutExitNumber = 0; 
			mLeftStreetCount = 0;  
			mRightStreetCount = 0; 
			mFromAngle = 0;
			mFromName = String.Empty; 
			this.mToName = String.Empty; 
			this.mFromPhon = String.Empty;
			this.mToPhon = String.Empty;
			this.mToRN = String.Empty;  
			this.mToON = String.Empty;  
			this.mToSI = String.Empty;
			this.mToRNPhon = String.Empty;  
			this.mToONPhon = String.Empty;  
			this.mToSIPhon = String.Empty;
			this.mClassID = 0;
			this.mLength = 0; 
			this.mTime = 0; 
			// Lane stays null when the network data has no lane information, so callers must check
			// for null.
			this.mLaneInfo = null;
			this.mSignInfo = 0;
		}
	}
}
