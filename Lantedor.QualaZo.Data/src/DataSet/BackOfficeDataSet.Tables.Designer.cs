// Typed tables of BackOfficeDataSet: one DataTable and row type per table of the back office
// database, with the columns of each and the members the data set code uses. The designer file that
// held them was not in the repository; this is written from the code that uses them.
#pragma warning disable 1591

namespace Lantedor.QualaZo.Data.DataSet {

    public partial class BackOfficeDataSet {

        public BackOfficeDataSet() {
            this.BeginInit();
            this.InitClass();
            this.EndInit();
        }

        private void InitClass() {
            this.DataSetName = "BackOfficeDataSet";
            this.Namespace = "http://tempuri.org/BackOfficeDataSet.xsd";
            this.EnforceConstraints = false;
            this.tableUsers = new UsersDataTable();
            base.Tables.Add(this.tableUsers);
            this.tableAttributes = new AttributesDataTable();
            base.Tables.Add(this.tableAttributes);
            this.tableCameras = new CamerasDataTable();
            base.Tables.Add(this.tableCameras);
            this.tableHotlistCategory = new HotlistCategoryDataTable();
            base.Tables.Add(this.tableHotlistCategory);
            this.tableImages = new ImagesDataTable();
            base.Tables.Add(this.tableImages);
            this.tableReads = new ReadsDataTable();
            base.Tables.Add(this.tableReads);
            this.tableManualHotlistEntries = new ManualHotlistEntriesDataTable();
            base.Tables.Add(this.tableManualHotlistEntries);
            this.tableUserLogins = new UserLoginsDataTable();
            base.Tables.Add(this.tableUserLogins);
            this.tableHits = new HitsDataTable();
            base.Tables.Add(this.tableHits);
            this.tableUnitStates = new UnitStatesDataTable();
            base.Tables.Add(this.tableUnitStates);
            this.tableUnitActivePeriods = new UnitActivePeriodsDataTable();
            base.Tables.Add(this.tableUnitActivePeriods);
            this.tableReadLocations = new ReadLocationsDataTable();
            base.Tables.Add(this.tableReadLocations);
            this.tableGuids = new GuidsDataTable();
            base.Tables.Add(this.tableGuids);
            this.tableStrings = new StringsDataTable();
            base.Tables.Add(this.tableStrings);
            this.tableDatabaseInfo = new DatabaseInfoDataTable();
            base.Tables.Add(this.tableDatabaseInfo);
            this.tableLinks = new LinksDataTable();
            base.Tables.Add(this.tableLinks);
            this.tableReadLinks = new ReadLinksDataTable();
            base.Tables.Add(this.tableReadLinks);
            this.tableTireImages = new TireImagesDataTable();
            base.Tables.Add(this.tableTireImages);
        }

        public CamerasDataTable Cameras { get { return this.tableCameras; } }

        public HotlistCategoryDataTable HotlistCategory { get { return this.tableHotlistCategory; } }

        public ImagesDataTable Images { get { return this.tableImages; } }

        public ReadsDataTable Reads { get { return this.tableReads; } }

        public ManualHotlistEntriesDataTable ManualHotlistEntries { get { return this.tableManualHotlistEntries; } }

        public UserLoginsDataTable UserLogins { get { return this.tableUserLogins; } }

        public HitsDataTable Hits { get { return this.tableHits; } }

        public ReadLocationsDataTable ReadLocations { get { return this.tableReadLocations; } }

        public GuidsDataTable Guids { get { return this.tableGuids; } }

        public DatabaseInfoDataTable DatabaseInfo { get { return this.tableDatabaseInfo; } }

        public TireImagesDataTable TireImages { get { return this.tableTireImages; } }

        public partial class UsersDataTable : global::System.Data.TypedTableBase<UsersRow> {
            public UsersDataTable() {
                this.TableName = "Users";
                this.Columns.Add(new global::System.Data.DataColumn("userID", typeof(global::System.Guid)));
                this.Columns.Add(new global::System.Data.DataColumn("name", typeof(string)));
                this.Columns.Add(new global::System.Data.DataColumn("identifier", typeof(string)));
                this.Columns.Add(new global::System.Data.DataColumn("password", typeof(string)));
                this.Columns.Add(new global::System.Data.DataColumn("userStatus", typeof(int)));
                this.Columns.Add(new global::System.Data.DataColumn("passwordExpirationDate", typeof(global::System.DateTime)));
                this.Columns.Add(new global::System.Data.DataColumn("needChangePassword", typeof(bool)));
                this.Columns.Add(new global::System.Data.DataColumn("retryCount", typeof(int)));
                this.Columns.Add(new global::System.Data.DataColumn("userType", typeof(string)));
                this.Columns.Add(new global::System.Data.DataColumn("tenantId", typeof(string)));
                this.Columns.Add(new global::System.Data.DataColumn("principalId", typeof(string)));
            }

            protected override global::System.Data.DataTable CreateInstance() { return new UsersDataTable(); }

            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) { return new UsersRow(builder); }

            protected override global::System.Type GetRowType() { return typeof(UsersRow); }
        }

        public partial class UsersRow : global::System.Data.DataRow {
            internal UsersRow(global::System.Data.DataRowBuilder rb) : base(rb) { }

            public global::System.Guid userID { get { return Value<global::System.Guid>("userID"); } set { this["userID"] = value; } }
            public string name { get { return Value<string>("name"); } set { this["name"] = value; } }
            public string identifier { get { return Value<string>("identifier"); } set { this["identifier"] = value; } }
            public string password { get { return Value<string>("password"); } set { this["password"] = value; } }
            public int userStatus { get { return Value<int>("userStatus"); } set { this["userStatus"] = value; } }
            public global::System.DateTime passwordExpirationDate { get { return Value<global::System.DateTime>("passwordExpirationDate"); } set { this["passwordExpirationDate"] = value; } }
            public bool needChangePassword { get { return Value<bool>("needChangePassword"); } set { this["needChangePassword"] = value; } }
            public int retryCount { get { return Value<int>("retryCount"); } set { this["retryCount"] = value; } }
            public string userType { get { return Value<string>("userType"); } set { this["userType"] = value; } }
            public string tenantId { get { return Value<string>("tenantId"); } set { this["tenantId"] = value; } }
            public string principalId { get { return Value<string>("principalId"); } set { this["principalId"] = value; } }

            private TValue Value<TValue>(string column) {
                if (this.IsNull(column)) {
                    throw new global::System.Data.StrongTypingException("The value for column '" + column + "' in table 'Users' is DBNull.", null);
                }
                return (TValue)this[column];
            }
        }

        // Named by the row-change delegate of BackOfficeDataSet.RowChangeDelegates.Designer.cs; no table raises it.
        public class UsersRowChangeEvent : global::System.EventArgs {
        }

        public partial class AttributesDataTable : global::System.Data.TypedTableBase<AttributesRow> {
            public AttributesDataTable() {
                this.TableName = "Attributes";
                this.Columns.Add(new global::System.Data.DataColumn("attributeID", typeof(global::System.Guid)));
                this.Columns.Add(new global::System.Data.DataColumn("attributeName", typeof(string)));
                this.Columns.Add(new global::System.Data.DataColumn("value", typeof(string)));
            }

            protected override global::System.Data.DataTable CreateInstance() { return new AttributesDataTable(); }

            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) { return new AttributesRow(builder); }

            protected override global::System.Type GetRowType() { return typeof(AttributesRow); }
        }

        public partial class AttributesRow : global::System.Data.DataRow {
            internal AttributesRow(global::System.Data.DataRowBuilder rb) : base(rb) { }
        }

        public partial class CamerasDataTable : global::System.Data.TypedTableBase<CamerasRow> {
            public CamerasDataTable() {
                this.TableName = "Cameras";
                this.Columns.Add(new global::System.Data.DataColumn("cameraID", typeof(global::System.Guid)));
                this.Columns.Add(new global::System.Data.DataColumn("unitID", typeof(global::System.Guid)));
                this.Columns.Add(new global::System.Data.DataColumn("name", typeof(string)));
                this.Columns.Add(new global::System.Data.DataColumn("sourceName", typeof(string)));
            }

            public int Count { get { return this.Rows.Count; } }

            public CamerasRow this[int index] { get { return ((CamerasRow)(this.Rows[index])); } }

            protected override global::System.Data.DataTable CreateInstance() { return new CamerasDataTable(); }

            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) { return new CamerasRow(builder); }

            protected override global::System.Type GetRowType() { return typeof(CamerasRow); }
        }

        public partial class CamerasRow : global::System.Data.DataRow {
            internal CamerasRow(global::System.Data.DataRowBuilder rb) : base(rb) { }

            /// <summary>
            /// Copy of the row that stays readable after its table is cleared or reloaded.
            /// </summary>
            public CamerasRow Clone() {
                var copy = (CamerasRow)this.Table.NewRow();
                copy.ItemArray = this.ItemArray;
                return copy;
            }

            public string name { get { return Value<string>("name"); } set { this["name"] = value; } }
            public string sourceName { get { return Value<string>("sourceName"); } set { this["sourceName"] = value; } }

            private TValue Value<TValue>(string column) {
                if (this.IsNull(column)) {
                    throw new global::System.Data.StrongTypingException("The value for column '" + column + "' in table 'Cameras' is DBNull.", null);
                }
                return (TValue)this[column];
            }
        }

        public partial class HotlistCategoryDataTable : global::System.Data.TypedTableBase<HotlistCategoryRow> {
            public HotlistCategoryDataTable() {
                this.TableName = "HotlistCategory";
                this.Columns.Add(new global::System.Data.DataColumn("hotlistCategoryID", typeof(global::System.Guid)));
                this.Columns.Add(new global::System.Data.DataColumn("hotlistCategory", typeof(string)));
            }

            public int Count { get { return this.Rows.Count; } }

            public HotlistCategoryRow this[int index] { get { return ((HotlistCategoryRow)(this.Rows[index])); } }

            protected override global::System.Data.DataTable CreateInstance() { return new HotlistCategoryDataTable(); }

            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) { return new HotlistCategoryRow(builder); }

            protected override global::System.Type GetRowType() { return typeof(HotlistCategoryRow); }
        }

        public partial class HotlistCategoryRow : global::System.Data.DataRow {
            internal HotlistCategoryRow(global::System.Data.DataRowBuilder rb) : base(rb) { }

            /// <summary>
            /// Copy of the row that stays readable after its table is cleared or reloaded.
            /// </summary>
            public HotlistCategoryRow Clone() {
                var copy = (HotlistCategoryRow)this.Table.NewRow();
                copy.ItemArray = this.ItemArray;
                return copy;
            }

            public global::System.Guid hotlistCategoryID { get { return Value<global::System.Guid>("hotlistCategoryID"); } set { this["hotlistCategoryID"] = value; } }
            public string hotlistCategory { get { return Value<string>("hotlistCategory"); } set { this["hotlistCategory"] = value; } }

            private TValue Value<TValue>(string column) {
                if (this.IsNull(column)) {
                    throw new global::System.Data.StrongTypingException("The value for column '" + column + "' in table 'HotlistCategory' is DBNull.", null);
                }
                return (TValue)this[column];
            }
        }

        public partial class ImagesDataTable : global::System.Data.TypedTableBase<ImagesRow> {
            public ImagesDataTable() {
                this.TableName = "Images";
                this.Columns.Add(new global::System.Data.DataColumn("imageID", typeof(global::System.Guid)));
                this.Columns.Add(new global::System.Data.DataColumn("timeStamp", typeof(global::System.DateTime)));
                this.Columns.Add(new global::System.Data.DataColumn("cameraID", typeof(global::System.Guid)));
                this.Columns.Add(new global::System.Data.DataColumn("readID", typeof(global::System.Guid)));
                this.Columns.Add(new global::System.Data.DataColumn("purpose", typeof(string)));
                this.Columns.Add(new global::System.Data.DataColumn("data", typeof(byte[])));
                this.Columns.Add(new global::System.Data.DataColumn("arcLengthDistance", typeof(double)));
                this.Columns.Add(new global::System.Data.DataColumn("watermark", typeof(byte[])));
                this.Columns.Add(new global::System.Data.DataColumn("hitID", typeof(global::System.Guid)));
                this.Columns.Add(new global::System.Data.DataColumn("hotlistCategoryID", typeof(global::System.Guid)));
                this.Columns.Add(new global::System.Data.DataColumn("userAction", typeof(string)));
            }

            public int Count { get { return this.Rows.Count; } }

            public ImagesRow this[int index] { get { return ((ImagesRow)(this.Rows[index])); } }

            protected override global::System.Data.DataTable CreateInstance() { return new ImagesDataTable(); }

            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) { return new ImagesRow(builder); }

            protected override global::System.Type GetRowType() { return typeof(ImagesRow); }
        }

        public partial class ImagesRow : global::System.Data.DataRow {
            internal ImagesRow(global::System.Data.DataRowBuilder rb) : base(rb) { }

            /// <summary>
            /// Copy of the row that stays readable after its table is cleared or reloaded.
            /// </summary>
            public ImagesRow Clone() {
                var copy = (ImagesRow)this.Table.NewRow();
                copy.ItemArray = this.ItemArray;
                return copy;
            }

            public global::System.Guid imageID { get { return Value<global::System.Guid>("imageID"); } set { this["imageID"] = value; } }
            public global::System.DateTime timeStamp { get { return Value<global::System.DateTime>("timeStamp"); } set { this["timeStamp"] = value; } }
            public global::System.Guid cameraID { get { return Value<global::System.Guid>("cameraID"); } set { this["cameraID"] = value; } }
            public byte[] data { get { return Value<byte[]>("data"); } set { this["data"] = value; } }
            public bool IsdataNull() { return this.IsNull("data"); }
            public byte[] watermark { get { return Value<byte[]>("watermark"); } set { this["watermark"] = value; } }
            public bool IswatermarkNull() { return this.IsNull("watermark"); }

            private TValue Value<TValue>(string column) {
                if (this.IsNull(column)) {
                    throw new global::System.Data.StrongTypingException("The value for column '" + column + "' in table 'Images' is DBNull.", null);
                }
                return (TValue)this[column];
            }
        }

        public partial class ReadsDataTable : global::System.Data.TypedTableBase<ReadsRow> {
            public ReadsDataTable() {
                this.TableName = "Reads";
                this.Columns.Add(new global::System.Data.DataColumn("readID", typeof(global::System.Guid)));
                this.Columns.Add(new global::System.Data.DataColumn("timeStamp", typeof(global::System.DateTime)));
                this.Columns.Add(new global::System.Data.DataColumn("source", typeof(string)));
                this.Columns.Add(new global::System.Data.DataColumn("plateOrPrimaryIdentifier", typeof(string)));
                this.Columns.Add(new global::System.Data.DataColumn("unitStateID", typeof(global::System.Guid)));
                this.Columns.Add(new global::System.Data.DataColumn("unitID", typeof(global::System.Guid)));
                this.Columns.Add(new global::System.Data.DataColumn("latitude", typeof(double)));
                this.Columns.Add(new global::System.Data.DataColumn("longitude", typeof(double)));
                this.Columns.Add(new global::System.Data.DataColumn("userID", typeof(global::System.Guid)));
                this.Columns.Add(new global::System.Data.DataColumn("analyticsInfo", typeof(string)));
                this.Columns.Add(new global::System.Data.DataColumn("watermark", typeof(byte[])));
            }

            protected override global::System.Data.DataTable CreateInstance() { return new ReadsDataTable(); }

            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) { return new ReadsRow(builder); }

            protected override global::System.Type GetRowType() { return typeof(ReadsRow); }
        }

        public partial class ReadsRow : global::System.Data.DataRow {
            internal ReadsRow(global::System.Data.DataRowBuilder rb) : base(rb) { }

            public global::System.Guid readID { get { return Value<global::System.Guid>("readID"); } set { this["readID"] = value; } }
            public global::System.DateTime timeStamp { get { return Value<global::System.DateTime>("timeStamp"); } set { this["timeStamp"] = value; } }
            public string plateOrPrimaryIdentifier { get { return Value<string>("plateOrPrimaryIdentifier"); } set { this["plateOrPrimaryIdentifier"] = value; } }
            public double latitude { get { return Value<double>("latitude"); } set { this["latitude"] = value; } }
            public bool IslatitudeNull() { return this.IsNull("latitude"); }
            public double longitude { get { return Value<double>("longitude"); } set { this["longitude"] = value; } }
            public bool IslongitudeNull() { return this.IsNull("longitude"); }
            public string analyticsInfo { get { return Value<string>("analyticsInfo"); } set { this["analyticsInfo"] = value; } }
            public byte[] watermark { get { return Value<byte[]>("watermark"); } set { this["watermark"] = value; } }
            public bool IswatermarkNull() { return this.IsNull("watermark"); }

            private TValue Value<TValue>(string column) {
                if (this.IsNull(column)) {
                    throw new global::System.Data.StrongTypingException("The value for column '" + column + "' in table 'Reads' is DBNull.", null);
                }
                return (TValue)this[column];
            }
        }

        public partial class ManualHotlistEntriesDataTable : global::System.Data.TypedTableBase<ManualHotlistEntriesRow> {
            public ManualHotlistEntriesDataTable() {
                this.TableName = "ManualHotlistEntries";
                this.Columns.Add(new global::System.Data.DataColumn("manualHotlistEntryID", typeof(global::System.Guid)));
                this.Columns.Add(new global::System.Data.DataColumn("timeStamp", typeof(global::System.DateTime)));
                this.Columns.Add(new global::System.Data.DataColumn("plate", typeof(string)));
                this.Columns.Add(new global::System.Data.DataColumn("state", typeof(string)));
                this.Columns.Add(new global::System.Data.DataColumn("hotlistCategoryID", typeof(global::System.Guid)));
                this.Columns.Add(new global::System.Data.DataColumn("userID", typeof(global::System.Guid)));
                this.Columns.Add(new global::System.Data.DataColumn("expiryDays", typeof(int)));
                this.Columns.Add(new global::System.Data.DataColumn("comment", typeof(string)));
                this.Columns.Add(new global::System.Data.DataColumn("attributes", typeof(string)));
                this.Columns.Add(new global::System.Data.DataColumn("readID", typeof(global::System.Guid)));
                this.Columns.Add(new global::System.Data.DataColumn("hitID", typeof(global::System.Guid)));
                this.Columns.Add(new global::System.Data.DataColumn("userAction", typeof(string)));
            }

            protected override global::System.Data.DataTable CreateInstance() { return new ManualHotlistEntriesDataTable(); }

            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) { return new ManualHotlistEntriesRow(builder); }

            protected override global::System.Type GetRowType() { return typeof(ManualHotlistEntriesRow); }
        }

        public partial class ManualHotlistEntriesRow : global::System.Data.DataRow {
            internal ManualHotlistEntriesRow(global::System.Data.DataRowBuilder rb) : base(rb) { }

            public global::System.Guid manualHotlistEntryID { get { return Value<global::System.Guid>("manualHotlistEntryID"); } set { this["manualHotlistEntryID"] = value; } }
            public global::System.DateTime timeStamp { get { return Value<global::System.DateTime>("timeStamp"); } set { this["timeStamp"] = value; } }
            public string plate { get { return Value<string>("plate"); } set { this["plate"] = value; } }
            public string state { get { return Value<string>("state"); } set { this["state"] = value; } }
            public global::System.Guid hotlistCategoryID { get { return Value<global::System.Guid>("hotlistCategoryID"); } set { this["hotlistCategoryID"] = value; } }
            public global::System.Guid userID { get { return Value<global::System.Guid>("userID"); } set { this["userID"] = value; } }
            public bool IsuserIDNull() { return this.IsNull("userID"); }
            public int expiryDays { get { return Value<int>("expiryDays"); } set { this["expiryDays"] = value; } }
            public string comment { get { return Value<string>("comment"); } set { this["comment"] = value; } }
            public string attributes { get { return Value<string>("attributes"); } set { this["attributes"] = value; } }

            private TValue Value<TValue>(string column) {
                if (this.IsNull(column)) {
                    throw new global::System.Data.StrongTypingException("The value for column '" + column + "' in table 'ManualHotlistEntries' is DBNull.", null);
                }
                return (TValue)this[column];
            }
        }

        public partial class UserLoginsDataTable : global::System.Data.TypedTableBase<UserLoginsRow> {
            public UserLoginsDataTable() {
                this.TableName = "UserLogins";
                this.Columns.Add(new global::System.Data.DataColumn("userLoginID", typeof(global::System.Guid)));
                this.Columns.Add(new global::System.Data.DataColumn("userID", typeof(global::System.Guid)));
                this.Columns.Add(new global::System.Data.DataColumn("unitID", typeof(global::System.Guid)));
                this.Columns.Add(new global::System.Data.DataColumn("logInTime", typeof(global::System.DateTime)));
                this.Columns.Add(new global::System.Data.DataColumn("logOutTime", typeof(global::System.DateTime)));
            }

            public int Count { get { return this.Rows.Count; } }

            public UserLoginsRow this[int index] { get { return ((UserLoginsRow)(this.Rows[index])); } }

            protected override global::System.Data.DataTable CreateInstance() { return new UserLoginsDataTable(); }

            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) { return new UserLoginsRow(builder); }

            protected override global::System.Type GetRowType() { return typeof(UserLoginsRow); }
        }

        public partial class UserLoginsRow : global::System.Data.DataRow {
            internal UserLoginsRow(global::System.Data.DataRowBuilder rb) : base(rb) { }

            /// <summary>
            /// Copy of the row that stays readable after its table is cleared or reloaded.
            /// </summary>
            public UserLoginsRow Clone() {
                var copy = (UserLoginsRow)this.Table.NewRow();
                copy.ItemArray = this.ItemArray;
                return copy;
            }

            public global::System.Guid userLoginID { get { return Value<global::System.Guid>("userLoginID"); } set { this["userLoginID"] = value; } }
            public global::System.Guid userID { get { return Value<global::System.Guid>("userID"); } set { this["userID"] = value; } }
            public global::System.Guid unitID { get { return Value<global::System.Guid>("unitID"); } set { this["unitID"] = value; } }
            public global::System.DateTime logInTime { get { return Value<global::System.DateTime>("logInTime"); } set { this["logInTime"] = value; } }
            public global::System.DateTime logOutTime { get { return Value<global::System.DateTime>("logOutTime"); } set { this["logOutTime"] = value; } }
            public bool IslogOutTimeNull() { return this.IsNull("logOutTime"); }

            private TValue Value<TValue>(string column) {
                if (this.IsNull(column)) {
                    throw new global::System.Data.StrongTypingException("The value for column '" + column + "' in table 'UserLogins' is DBNull.", null);
                }
                return (TValue)this[column];
            }
        }

        // Named by the row-change delegate of BackOfficeDataSet.RowChangeDelegates.Designer.cs; no table raises it.
        public class UserLoginsRowChangeEvent : global::System.EventArgs {
        }

        public partial class HitsDataTable : global::System.Data.TypedTableBase<HitsRow> {
            public HitsDataTable() {
                this.TableName = "Hits";
                this.Columns.Add(new global::System.Data.DataColumn("hitID", typeof(global::System.Guid)));
                this.Columns.Add(new global::System.Data.DataColumn("readID", typeof(global::System.Guid)));
                this.Columns.Add(new global::System.Data.DataColumn("dateTimeStamp", typeof(global::System.DateTime)));
                this.Columns.Add(new global::System.Data.DataColumn("hotlistCategoryID", typeof(global::System.Guid)));
                this.Columns.Add(new global::System.Data.DataColumn("matchPlate", typeof(string)));
                this.Columns.Add(new global::System.Data.DataColumn("displayPlate", typeof(string)));
                this.Columns.Add(new global::System.Data.DataColumn("matchState", typeof(string)));
                this.Columns.Add(new global::System.Data.DataColumn("userAction", typeof(string)));
                this.Columns.Add(new global::System.Data.DataColumn("acceptedHitCanEnforce", typeof(bool)));
                this.Columns.Add(new global::System.Data.DataColumn("acceptedHitCanNotEnforce", typeof(bool)));
                this.Columns.Add(new global::System.Data.DataColumn("watermark", typeof(byte[])));
            }

            protected override global::System.Data.DataTable CreateInstance() { return new HitsDataTable(); }

            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) { return new HitsRow(builder); }

            protected override global::System.Type GetRowType() { return typeof(HitsRow); }
        }

        public partial class HitsRow : global::System.Data.DataRow {
            internal HitsRow(global::System.Data.DataRowBuilder rb) : base(rb) { }

            /// <summary>
            /// Copy of the row that stays readable after its table is cleared or reloaded.
            /// </summary>
            public HitsRow Clone() {
                var copy = (HitsRow)this.Table.NewRow();
                copy.ItemArray = this.ItemArray;
                return copy;
            }

            public global::System.Guid hitID { get { return Value<global::System.Guid>("hitID"); } set { this["hitID"] = value; } }
            public global::System.Guid readID { get { return Value<global::System.Guid>("readID"); } set { this["readID"] = value; } }
            public global::System.DateTime dateTimeStamp { get { return Value<global::System.DateTime>("dateTimeStamp"); } set { this["dateTimeStamp"] = value; } }
            public global::System.Guid hotlistCategoryID { get { return Value<global::System.Guid>("hotlistCategoryID"); } set { this["hotlistCategoryID"] = value; } }
            public string matchPlate { get { return Value<string>("matchPlate"); } set { this["matchPlate"] = value; } }
            public string displayPlate { get { return Value<string>("displayPlate"); } set { this["displayPlate"] = value; } }
            public string matchState { get { return Value<string>("matchState"); } set { this["matchState"] = value; } }
            public string userAction { get { return Value<string>("userAction"); } set { this["userAction"] = value; } }
            public bool acceptedHitCanEnforce { get { return Value<bool>("acceptedHitCanEnforce"); } set { this["acceptedHitCanEnforce"] = value; } }
            public bool acceptedHitCanNotEnforce { get { return Value<bool>("acceptedHitCanNotEnforce"); } set { this["acceptedHitCanNotEnforce"] = value; } }
            public byte[] watermark { get { return Value<byte[]>("watermark"); } set { this["watermark"] = value; } }
            public bool IswatermarkNull() { return this.IsNull("watermark"); }

            private TValue Value<TValue>(string column) {
                if (this.IsNull(column)) {
                    throw new global::System.Data.StrongTypingException("The value for column '" + column + "' in table 'Hits' is DBNull.", null);
                }
                return (TValue)this[column];
            }
        }

        public partial class UnitStatesDataTable : global::System.Data.TypedTableBase<UnitStatesRow> {
            public UnitStatesDataTable() {
                this.TableName = "UnitStates";
                this.Columns.Add(new global::System.Data.DataColumn("unitStateID", typeof(global::System.Guid)));
                this.Columns.Add(new global::System.Data.DataColumn("timeStamp", typeof(global::System.DateTime)));
                this.Columns.Add(new global::System.Data.DataColumn("unitID", typeof(global::System.Guid)));
                this.Columns.Add(new global::System.Data.DataColumn("userID", typeof(global::System.Guid)));
                this.Columns.Add(new global::System.Data.DataColumn("latitude", typeof(double)));
                this.Columns.Add(new global::System.Data.DataColumn("longitude", typeof(double)));
                this.Columns.Add(new global::System.Data.DataColumn("heading", typeof(double)));
                this.Columns.Add(new global::System.Data.DataColumn("speed", typeof(double)));
                this.Columns.Add(new global::System.Data.DataColumn("streetNumber", typeof(int)));
                this.Columns.Add(new global::System.Data.DataColumn("streetName", typeof(string)));
                this.Columns.Add(new global::System.Data.DataColumn("city", typeof(string)));
                this.Columns.Add(new global::System.Data.DataColumn("postalCode", typeof(string)));
                this.Columns.Add(new global::System.Data.DataColumn("backwardIntersectionStreetName", typeof(string)));
                this.Columns.Add(new global::System.Data.DataColumn("forwardIntersectionStreetName", typeof(string)));
                this.Columns.Add(new global::System.Data.DataColumn("radiusOfCurvature", typeof(double)));
                this.Columns.Add(new global::System.Data.DataColumn("arcLengthDistance", typeof(double)));
            }

            protected override global::System.Data.DataTable CreateInstance() { return new UnitStatesDataTable(); }

            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) { return new UnitStatesRow(builder); }

            protected override global::System.Type GetRowType() { return typeof(UnitStatesRow); }
        }

        public partial class UnitStatesRow : global::System.Data.DataRow {
            internal UnitStatesRow(global::System.Data.DataRowBuilder rb) : base(rb) { }

            public global::System.Guid unitStateID { get { return Value<global::System.Guid>("unitStateID"); } set { this["unitStateID"] = value; } }
            public global::System.DateTime timeStamp { get { return Value<global::System.DateTime>("timeStamp"); } set { this["timeStamp"] = value; } }
            public double latitude { get { return Value<double>("latitude"); } set { this["latitude"] = value; } }
            public bool IslatitudeNull() { return this.IsNull("latitude"); }
            public double longitude { get { return Value<double>("longitude"); } set { this["longitude"] = value; } }
            public bool IslongitudeNull() { return this.IsNull("longitude"); }
            public double heading { get { return Value<double>("heading"); } set { this["heading"] = value; } }
            public bool IsheadingNull() { return this.IsNull("heading"); }
            public double speed { get { return Value<double>("speed"); } set { this["speed"] = value; } }
            public int streetNumber { get { return Value<int>("streetNumber"); } set { this["streetNumber"] = value; } }
            public string streetName { get { return Value<string>("streetName"); } set { this["streetName"] = value; } }
            public string city { get { return Value<string>("city"); } set { this["city"] = value; } }
            public string postalCode { get { return Value<string>("postalCode"); } set { this["postalCode"] = value; } }
            public string backwardIntersectionStreetName { get { return Value<string>("backwardIntersectionStreetName"); } set { this["backwardIntersectionStreetName"] = value; } }
            public string forwardIntersectionStreetName { get { return Value<string>("forwardIntersectionStreetName"); } set { this["forwardIntersectionStreetName"] = value; } }
            public double radiusOfCurvature { get { return Value<double>("radiusOfCurvature"); } set { this["radiusOfCurvature"] = value; } }
            public double arcLengthDistance { get { return Value<double>("arcLengthDistance"); } set { this["arcLengthDistance"] = value; } }

            private TValue Value<TValue>(string column) {
                if (this.IsNull(column)) {
                    throw new global::System.Data.StrongTypingException("The value for column '" + column + "' in table 'UnitStates' is DBNull.", null);
                }
                return (TValue)this[column];
            }
        }

        public partial class UnitActivePeriodsDataTable : global::System.Data.TypedTableBase<UnitActivePeriodsRow> {
            public UnitActivePeriodsDataTable() {
                this.TableName = "UnitActivePeriods";
                this.Columns.Add(new global::System.Data.DataColumn("unitActiveID", typeof(global::System.Guid)));
                this.Columns.Add(new global::System.Data.DataColumn("unitID", typeof(global::System.Guid)));
                this.Columns.Add(new global::System.Data.DataColumn("startTime", typeof(global::System.DateTime)));
                this.Columns.Add(new global::System.Data.DataColumn("stopTime", typeof(global::System.DateTime)));
            }

            protected override global::System.Data.DataTable CreateInstance() { return new UnitActivePeriodsDataTable(); }

            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) { return new UnitActivePeriodsRow(builder); }

            protected override global::System.Type GetRowType() { return typeof(UnitActivePeriodsRow); }
        }

        public partial class UnitActivePeriodsRow : global::System.Data.DataRow {
            internal UnitActivePeriodsRow(global::System.Data.DataRowBuilder rb) : base(rb) { }

            public global::System.Guid unitActiveID { get { return Value<global::System.Guid>("unitActiveID"); } set { this["unitActiveID"] = value; } }
            public global::System.DateTime startTime { get { return Value<global::System.DateTime>("startTime"); } set { this["startTime"] = value; } }
            public global::System.DateTime stopTime { get { return Value<global::System.DateTime>("stopTime"); } set { this["stopTime"] = value; } }
            public bool IsstopTimeNull() { return this.IsNull("stopTime"); }

            private TValue Value<TValue>(string column) {
                if (this.IsNull(column)) {
                    throw new global::System.Data.StrongTypingException("The value for column '" + column + "' in table 'UnitActivePeriods' is DBNull.", null);
                }
                return (TValue)this[column];
            }
        }

        public delegate void ReadLocationsRowChangeEventHandler(object sender, ReadLocationsRowChangeEvent e);

        public partial class ReadLocationsDataTable : global::System.Data.TypedTableBase<ReadLocationsRow> {
            public ReadLocationsDataTable() {
                this.TableName = "ReadLocations";
                this.Columns.Add(new global::System.Data.DataColumn("ReadID", typeof(global::System.Guid)));
                this.Columns.Add(new global::System.Data.DataColumn("plateOrPrimaryIdentifier", typeof(string)));
                this.Columns.Add(new global::System.Data.DataColumn("TimeStamp", typeof(global::System.DateTime)));
                this.Columns.Add(new global::System.Data.DataColumn("Latitude", typeof(double)));
                this.Columns.Add(new global::System.Data.DataColumn("Longitude", typeof(double)));
                this.Columns.Add(new global::System.Data.DataColumn("UnitStateID", typeof(global::System.Guid)));
                this.Columns.Add(new global::System.Data.DataColumn("ReadType", typeof(short)));
                this.Columns.Add(new global::System.Data.DataColumn("ZoneColor", typeof(int)));
                this.Columns.Add(new global::System.Data.DataColumn("IsHit", typeof(bool)));
                this.Columns.Add(new global::System.Data.DataColumn("priority", typeof(int)));
                this.Columns.Add(new global::System.Data.DataColumn("covert", typeof(bool)));
                this.Columns.Add(new global::System.Data.DataColumn("HitColor", typeof(int)));
                this.Columns.Add(new global::System.Data.DataColumn("MultipleHitInfo", typeof(string)));
            }

            public event ReadLocationsRowChangeEventHandler ReadLocationsRowChanged;

            protected override global::System.Data.DataTable CreateInstance() { return new ReadLocationsDataTable(); }

            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) { return new ReadLocationsRow(builder); }

            protected override global::System.Type GetRowType() { return typeof(ReadLocationsRow); }

            protected override void OnRowChanged(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanged(e);
                this.ReadLocationsRowChanged?.Invoke(this, new ReadLocationsRowChangeEvent(((ReadLocationsRow)(e.Row))));
            }
        }

        public partial class ReadLocationsRow : global::System.Data.DataRow {
            internal ReadLocationsRow(global::System.Data.DataRowBuilder rb) : base(rb) { }

            public global::System.Guid ReadID { get { return Value<global::System.Guid>("ReadID"); } set { this["ReadID"] = value; } }
            public double Latitude { get { return Value<double>("Latitude"); } set { this["Latitude"] = value; } }
            public bool IsLatitudeNull() { return this.IsNull("Latitude"); }
            public double Longitude { get { return Value<double>("Longitude"); } set { this["Longitude"] = value; } }
            public bool IsLongitudeNull() { return this.IsNull("Longitude"); }
            public global::System.Guid UnitStateID { get { return Value<global::System.Guid>("UnitStateID"); } set { this["UnitStateID"] = value; } }
            public bool IsUnitStateIDNull() { return this.IsNull("UnitStateID"); }
            public short ReadType { get { return Value<short>("ReadType"); } set { this["ReadType"] = value; } }
            public int ZoneColor { get { return Value<int>("ZoneColor"); } set { this["ZoneColor"] = value; } }
            public bool IsHit { get { return Value<bool>("IsHit"); } set { this["IsHit"] = value; } }
            public bool covert { get { return Value<bool>("covert"); } set { this["covert"] = value; } }
            public int HitColor { get { return Value<int>("HitColor"); } set { this["HitColor"] = value; } }
            public string MultipleHitInfo { get { return Value<string>("MultipleHitInfo"); } set { this["MultipleHitInfo"] = value; } }

            private TValue Value<TValue>(string column) {
                if (this.IsNull(column)) {
                    throw new global::System.Data.StrongTypingException("The value for column '" + column + "' in table 'ReadLocations' is DBNull.", null);
                }
                return (TValue)this[column];
            }
        }

        public class ReadLocationsRowChangeEvent : global::System.EventArgs {
            public ReadLocationsRowChangeEvent(ReadLocationsRow row) {
                this.Row = row;
            }

            public ReadLocationsRow Row { get; }
        }

        public partial class GuidsDataTable : global::System.Data.TypedTableBase<GuidsRow> {
            public GuidsDataTable() {
                this.TableName = "Guids";
                this.Columns.Add(new global::System.Data.DataColumn("Guid", typeof(global::System.Guid)));
            }

            protected override global::System.Data.DataTable CreateInstance() { return new GuidsDataTable(); }

            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) { return new GuidsRow(builder); }

            protected override global::System.Type GetRowType() { return typeof(GuidsRow); }
        }

        public partial class GuidsRow : global::System.Data.DataRow {
            internal GuidsRow(global::System.Data.DataRowBuilder rb) : base(rb) { }

            public global::System.Guid Guid { get { return Value<global::System.Guid>("Guid"); } set { this["Guid"] = value; } }

            private TValue Value<TValue>(string column) {
                if (this.IsNull(column)) {
                    throw new global::System.Data.StrongTypingException("The value for column '" + column + "' in table 'Guids' is DBNull.", null);
                }
                return (TValue)this[column];
            }
        }

        public partial class StringsDataTable : global::System.Data.TypedTableBase<StringsRow> {
            public StringsDataTable() {
                this.TableName = "Strings";
                this.Columns.Add(new global::System.Data.DataColumn("String", typeof(string)));
            }

            protected override global::System.Data.DataTable CreateInstance() { return new StringsDataTable(); }

            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) { return new StringsRow(builder); }

            protected override global::System.Type GetRowType() { return typeof(StringsRow); }
        }

        public partial class StringsRow : global::System.Data.DataRow {
            internal StringsRow(global::System.Data.DataRowBuilder rb) : base(rb) { }
        }

        public partial class DatabaseInfoDataTable : global::System.Data.TypedTableBase<DatabaseInfoRow> {
            public DatabaseInfoDataTable() {
                this.TableName = "DatabaseInfo";
                this.Columns.Add(new global::System.Data.DataColumn("versionGuid", typeof(global::System.Guid)));
                this.Columns.Add(new global::System.Data.DataColumn("databaseUpdateDate", typeof(global::System.DateTime)));
            }

            public int Count { get { return this.Rows.Count; } }

            public DatabaseInfoRow this[int index] { get { return ((DatabaseInfoRow)(this.Rows[index])); } }

            protected override global::System.Data.DataTable CreateInstance() { return new DatabaseInfoDataTable(); }

            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) { return new DatabaseInfoRow(builder); }

            protected override global::System.Type GetRowType() { return typeof(DatabaseInfoRow); }
        }

        public partial class DatabaseInfoRow : global::System.Data.DataRow {
            internal DatabaseInfoRow(global::System.Data.DataRowBuilder rb) : base(rb) { }
        }

        public partial class LinksDataTable : global::System.Data.TypedTableBase<LinksRow> {
            public LinksDataTable() {
                this.TableName = "Links";
                this.Columns.Add(new global::System.Data.DataColumn("linkID", typeof(global::System.Guid)));
            }

            protected override global::System.Data.DataTable CreateInstance() { return new LinksDataTable(); }

            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) { return new LinksRow(builder); }

            protected override global::System.Type GetRowType() { return typeof(LinksRow); }
        }

        public partial class LinksRow : global::System.Data.DataRow {
            internal LinksRow(global::System.Data.DataRowBuilder rb) : base(rb) { }
        }

        public partial class ReadLinksDataTable : global::System.Data.TypedTableBase<ReadLinksRow> {
            public ReadLinksDataTable() {
                this.TableName = "ReadLinks";
                this.Columns.Add(new global::System.Data.DataColumn("readID", typeof(global::System.Guid)));
                this.Columns.Add(new global::System.Data.DataColumn("linkID", typeof(global::System.Guid)));
            }

            protected override global::System.Data.DataTable CreateInstance() { return new ReadLinksDataTable(); }

            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) { return new ReadLinksRow(builder); }

            protected override global::System.Type GetRowType() { return typeof(ReadLinksRow); }
        }

        public partial class ReadLinksRow : global::System.Data.DataRow {
            internal ReadLinksRow(global::System.Data.DataRowBuilder rb) : base(rb) { }
        }

        public partial class TireImagesDataTable : global::System.Data.TypedTableBase<TireImagesRow> {
            public TireImagesDataTable() {
                this.TableName = "TireImages";
                this.Columns.Add(new global::System.Data.DataColumn("imageID", typeof(global::System.Guid)));
                this.Columns.Add(new global::System.Data.DataColumn("timeStamp", typeof(global::System.DateTime)));
                this.Columns.Add(new global::System.Data.DataColumn("cameraID", typeof(global::System.Guid)));
                this.Columns.Add(new global::System.Data.DataColumn("data", typeof(byte[])));
                this.Columns.Add(new global::System.Data.DataColumn("arcLengthDistance", typeof(double)));
            }

            public int Count { get { return this.Rows.Count; } }

            public TireImagesRow this[int index] { get { return ((TireImagesRow)(this.Rows[index])); } }

            protected override global::System.Data.DataTable CreateInstance() { return new TireImagesDataTable(); }

            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) { return new TireImagesRow(builder); }

            protected override global::System.Type GetRowType() { return typeof(TireImagesRow); }
        }

        public partial class TireImagesRow : global::System.Data.DataRow {
            internal TireImagesRow(global::System.Data.DataRowBuilder rb) : base(rb) { }

            /// <summary>
            /// Copy of the row that stays readable after its table is cleared or reloaded.
            /// </summary>
            public TireImagesRow Clone() {
                var copy = (TireImagesRow)this.Table.NewRow();
                copy.ItemArray = this.ItemArray;
                return copy;
            }

            public global::System.Guid imageID { get { return Value<global::System.Guid>("imageID"); } set { this["imageID"] = value; } }
            public global::System.DateTime timeStamp { get { return Value<global::System.DateTime>("timeStamp"); } set { this["timeStamp"] = value; } }
            public global::System.Guid cameraID { get { return Value<global::System.Guid>("cameraID"); } set { this["cameraID"] = value; } }
            public byte[] data { get { return Value<byte[]>("data"); } set { this["data"] = value; } }

            private TValue Value<TValue>(string column) {
                if (this.IsNull(column)) {
                    throw new global::System.Data.StrongTypingException("The value for column '" + column + "' in table 'TireImages' is DBNull.", null);
                }
                return (TValue)this[column];
            }
        }

    }
}
