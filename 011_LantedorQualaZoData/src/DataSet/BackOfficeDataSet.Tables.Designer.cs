// Typed tables of BackOfficeDataSet: one DataTable, row and row-change-event type per table of the
// back office database, with the columns the data set code reads. The designer file that held them
// was not in the repository; this is written from the code that uses them.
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

        public UsersDataTable Users { get { return this.tableUsers; } }

        public AttributesDataTable Attributes { get { return this.tableAttributes; } }

        public CamerasDataTable Cameras { get { return this.tableCameras; } }

        public HotlistCategoryDataTable HotlistCategory { get { return this.tableHotlistCategory; } }

        public ImagesDataTable Images { get { return this.tableImages; } }

        public ReadsDataTable Reads { get { return this.tableReads; } }

        public ManualHotlistEntriesDataTable ManualHotlistEntries { get { return this.tableManualHotlistEntries; } }

        public UserLoginsDataTable UserLogins { get { return this.tableUserLogins; } }

        public HitsDataTable Hits { get { return this.tableHits; } }

        public UnitStatesDataTable UnitStates { get { return this.tableUnitStates; } }

        public UnitActivePeriodsDataTable UnitActivePeriods { get { return this.tableUnitActivePeriods; } }

        public ReadLocationsDataTable ReadLocations { get { return this.tableReadLocations; } }

        public GuidsDataTable Guids { get { return this.tableGuids; } }

        public StringsDataTable Strings { get { return this.tableStrings; } }

        public DatabaseInfoDataTable DatabaseInfo { get { return this.tableDatabaseInfo; } }

        public LinksDataTable Links { get { return this.tableLinks; } }

        public ReadLinksDataTable ReadLinks { get { return this.tableReadLinks; } }

        public TireImagesDataTable TireImages { get { return this.tableTireImages; } }

        [global::System.Serializable()]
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

            protected UsersDataTable(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : base(info, context) { }

            public int Count { get { return this.Rows.Count; } }

            public UsersRow this[int index] { get { return ((UsersRow)(this.Rows[index])); } }

            public event UsersRowChangeEventHandler UsersRowChanged;

            protected override global::System.Data.DataTable CreateInstance() { return new UsersDataTable(); }

            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) { return new UsersRow(builder); }

            protected override global::System.Type GetRowType() { return typeof(UsersRow); }

            protected override void OnRowChanged(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanged(e);
                this.UsersRowChanged?.Invoke(this, new UsersRowChangeEvent(((UsersRow)(e.Row)), e.Action));
            }
        }

        public partial class UsersRow : global::System.Data.DataRow {
            internal UsersRow(global::System.Data.DataRowBuilder rb) : base(rb) { }

            /// <summary>
            /// Copy of the row that stays readable after its table is cleared or reloaded.
            /// </summary>
            public UsersRow Clone() {
                var copy = (UsersRow)this.Table.NewRow();
                copy.ItemArray = this.ItemArray;
                return copy;
            }

            public global::System.Guid userID { get { return Value<global::System.Guid>("userID"); } set { this["userID"] = value; } }
            public bool IsuserIDNull() { return this.IsNull("userID"); }
            public string name { get { return Value<string>("name"); } set { this["name"] = value; } }
            public bool IsnameNull() { return this.IsNull("name"); }
            public string identifier { get { return Value<string>("identifier"); } set { this["identifier"] = value; } }
            public bool IsidentifierNull() { return this.IsNull("identifier"); }
            public string password { get { return Value<string>("password"); } set { this["password"] = value; } }
            public bool IspasswordNull() { return this.IsNull("password"); }
            public int userStatus { get { return Value<int>("userStatus"); } set { this["userStatus"] = value; } }
            public bool IsuserStatusNull() { return this.IsNull("userStatus"); }
            public global::System.DateTime passwordExpirationDate { get { return Value<global::System.DateTime>("passwordExpirationDate"); } set { this["passwordExpirationDate"] = value; } }
            public bool IspasswordExpirationDateNull() { return this.IsNull("passwordExpirationDate"); }
            public bool needChangePassword { get { return Value<bool>("needChangePassword"); } set { this["needChangePassword"] = value; } }
            public bool IsneedChangePasswordNull() { return this.IsNull("needChangePassword"); }
            public int retryCount { get { return Value<int>("retryCount"); } set { this["retryCount"] = value; } }
            public bool IsretryCountNull() { return this.IsNull("retryCount"); }
            public string userType { get { return Value<string>("userType"); } set { this["userType"] = value; } }
            public bool IsuserTypeNull() { return this.IsNull("userType"); }
            public string tenantId { get { return Value<string>("tenantId"); } set { this["tenantId"] = value; } }
            public bool IstenantIdNull() { return this.IsNull("tenantId"); }
            public string principalId { get { return Value<string>("principalId"); } set { this["principalId"] = value; } }
            public bool IsprincipalIdNull() { return this.IsNull("principalId"); }

            private TValue Value<TValue>(string column) {
                if (this.IsNull(column)) {
                    throw new global::System.Data.StrongTypingException("The value for column '" + column + "' in table 'Users' is DBNull.", null);
                }
                return (TValue)this[column];
            }
        }

        public class UsersRowChangeEvent : global::System.EventArgs {
            public UsersRowChangeEvent(UsersRow row, global::System.Data.DataRowAction action) {
                this.Row = row;
                this.Action = action;
            }

            public UsersRow Row { get; }

            public global::System.Data.DataRowAction Action { get; }
        }

        public delegate void AttributesRowChangeEventHandler(object sender, AttributesRowChangeEvent e);

        [global::System.Serializable()]
        public partial class AttributesDataTable : global::System.Data.TypedTableBase<AttributesRow> {
            public AttributesDataTable() {
                this.TableName = "Attributes";
                this.Columns.Add(new global::System.Data.DataColumn("attributeID", typeof(global::System.Guid)));
                this.Columns.Add(new global::System.Data.DataColumn("attributeName", typeof(string)));
                this.Columns.Add(new global::System.Data.DataColumn("value", typeof(string)));
            }

            protected AttributesDataTable(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : base(info, context) { }

            public int Count { get { return this.Rows.Count; } }

            public AttributesRow this[int index] { get { return ((AttributesRow)(this.Rows[index])); } }

            public event AttributesRowChangeEventHandler AttributesRowChanged;

            protected override global::System.Data.DataTable CreateInstance() { return new AttributesDataTable(); }

            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) { return new AttributesRow(builder); }

            protected override global::System.Type GetRowType() { return typeof(AttributesRow); }

            protected override void OnRowChanged(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanged(e);
                this.AttributesRowChanged?.Invoke(this, new AttributesRowChangeEvent(((AttributesRow)(e.Row)), e.Action));
            }
        }

        public partial class AttributesRow : global::System.Data.DataRow {
            internal AttributesRow(global::System.Data.DataRowBuilder rb) : base(rb) { }

            /// <summary>
            /// Copy of the row that stays readable after its table is cleared or reloaded.
            /// </summary>
            public AttributesRow Clone() {
                var copy = (AttributesRow)this.Table.NewRow();
                copy.ItemArray = this.ItemArray;
                return copy;
            }

            public global::System.Guid attributeID { get { return Value<global::System.Guid>("attributeID"); } set { this["attributeID"] = value; } }
            public bool IsattributeIDNull() { return this.IsNull("attributeID"); }
            public string attributeName { get { return Value<string>("attributeName"); } set { this["attributeName"] = value; } }
            public bool IsattributeNameNull() { return this.IsNull("attributeName"); }
            public string value { get { return Value<string>("value"); } set { this["value"] = value; } }
            public bool IsvalueNull() { return this.IsNull("value"); }

            private TValue Value<TValue>(string column) {
                if (this.IsNull(column)) {
                    throw new global::System.Data.StrongTypingException("The value for column '" + column + "' in table 'Attributes' is DBNull.", null);
                }
                return (TValue)this[column];
            }
        }

        public class AttributesRowChangeEvent : global::System.EventArgs {
            public AttributesRowChangeEvent(AttributesRow row, global::System.Data.DataRowAction action) {
                this.Row = row;
                this.Action = action;
            }

            public AttributesRow Row { get; }

            public global::System.Data.DataRowAction Action { get; }
        }

        public delegate void CamerasRowChangeEventHandler(object sender, CamerasRowChangeEvent e);

        [global::System.Serializable()]
        public partial class CamerasDataTable : global::System.Data.TypedTableBase<CamerasRow> {
            public CamerasDataTable() {
                this.TableName = "Cameras";
                this.Columns.Add(new global::System.Data.DataColumn("cameraID", typeof(global::System.Guid)));
                this.Columns.Add(new global::System.Data.DataColumn("unitID", typeof(global::System.Guid)));
                this.Columns.Add(new global::System.Data.DataColumn("name", typeof(string)));
                this.Columns.Add(new global::System.Data.DataColumn("sourceName", typeof(string)));
            }

            protected CamerasDataTable(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : base(info, context) { }

            public int Count { get { return this.Rows.Count; } }

            public CamerasRow this[int index] { get { return ((CamerasRow)(this.Rows[index])); } }

            public event CamerasRowChangeEventHandler CamerasRowChanged;

            protected override global::System.Data.DataTable CreateInstance() { return new CamerasDataTable(); }

            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) { return new CamerasRow(builder); }

            protected override global::System.Type GetRowType() { return typeof(CamerasRow); }

            protected override void OnRowChanged(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanged(e);
                this.CamerasRowChanged?.Invoke(this, new CamerasRowChangeEvent(((CamerasRow)(e.Row)), e.Action));
            }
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

            public global::System.Guid cameraID { get { return Value<global::System.Guid>("cameraID"); } set { this["cameraID"] = value; } }
            public bool IscameraIDNull() { return this.IsNull("cameraID"); }
            public global::System.Guid unitID { get { return Value<global::System.Guid>("unitID"); } set { this["unitID"] = value; } }
            public bool IsunitIDNull() { return this.IsNull("unitID"); }
            public string name { get { return Value<string>("name"); } set { this["name"] = value; } }
            public bool IsnameNull() { return this.IsNull("name"); }
            public string sourceName { get { return Value<string>("sourceName"); } set { this["sourceName"] = value; } }
            public bool IssourceNameNull() { return this.IsNull("sourceName"); }

            private TValue Value<TValue>(string column) {
                if (this.IsNull(column)) {
                    throw new global::System.Data.StrongTypingException("The value for column '" + column + "' in table 'Cameras' is DBNull.", null);
                }
                return (TValue)this[column];
            }
        }

        public class CamerasRowChangeEvent : global::System.EventArgs {
            public CamerasRowChangeEvent(CamerasRow row, global::System.Data.DataRowAction action) {
                this.Row = row;
                this.Action = action;
            }

            public CamerasRow Row { get; }

            public global::System.Data.DataRowAction Action { get; }
        }

        public delegate void HotlistCategoryRowChangeEventHandler(object sender, HotlistCategoryRowChangeEvent e);

        [global::System.Serializable()]
        public partial class HotlistCategoryDataTable : global::System.Data.TypedTableBase<HotlistCategoryRow> {
            public HotlistCategoryDataTable() {
                this.TableName = "HotlistCategory";
                this.Columns.Add(new global::System.Data.DataColumn("hotlistCategoryID", typeof(global::System.Guid)));
                this.Columns.Add(new global::System.Data.DataColumn("hotlistCategory", typeof(string)));
            }

            protected HotlistCategoryDataTable(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : base(info, context) { }

            public int Count { get { return this.Rows.Count; } }

            public HotlistCategoryRow this[int index] { get { return ((HotlistCategoryRow)(this.Rows[index])); } }

            public event HotlistCategoryRowChangeEventHandler HotlistCategoryRowChanged;

            protected override global::System.Data.DataTable CreateInstance() { return new HotlistCategoryDataTable(); }

            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) { return new HotlistCategoryRow(builder); }

            protected override global::System.Type GetRowType() { return typeof(HotlistCategoryRow); }

            protected override void OnRowChanged(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanged(e);
                this.HotlistCategoryRowChanged?.Invoke(this, new HotlistCategoryRowChangeEvent(((HotlistCategoryRow)(e.Row)), e.Action));
            }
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
            public bool IshotlistCategoryIDNull() { return this.IsNull("hotlistCategoryID"); }
            public string hotlistCategory { get { return Value<string>("hotlistCategory"); } set { this["hotlistCategory"] = value; } }
            public bool IshotlistCategoryNull() { return this.IsNull("hotlistCategory"); }

            private TValue Value<TValue>(string column) {
                if (this.IsNull(column)) {
                    throw new global::System.Data.StrongTypingException("The value for column '" + column + "' in table 'HotlistCategory' is DBNull.", null);
                }
                return (TValue)this[column];
            }
        }

        public class HotlistCategoryRowChangeEvent : global::System.EventArgs {
            public HotlistCategoryRowChangeEvent(HotlistCategoryRow row, global::System.Data.DataRowAction action) {
                this.Row = row;
                this.Action = action;
            }

            public HotlistCategoryRow Row { get; }

            public global::System.Data.DataRowAction Action { get; }
        }

        public delegate void ImagesRowChangeEventHandler(object sender, ImagesRowChangeEvent e);

        [global::System.Serializable()]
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

            protected ImagesDataTable(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : base(info, context) { }

            public int Count { get { return this.Rows.Count; } }

            public ImagesRow this[int index] { get { return ((ImagesRow)(this.Rows[index])); } }

            public event ImagesRowChangeEventHandler ImagesRowChanged;

            protected override global::System.Data.DataTable CreateInstance() { return new ImagesDataTable(); }

            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) { return new ImagesRow(builder); }

            protected override global::System.Type GetRowType() { return typeof(ImagesRow); }

            protected override void OnRowChanged(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanged(e);
                this.ImagesRowChanged?.Invoke(this, new ImagesRowChangeEvent(((ImagesRow)(e.Row)), e.Action));
            }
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
            public bool IsimageIDNull() { return this.IsNull("imageID"); }
            public global::System.DateTime timeStamp { get { return Value<global::System.DateTime>("timeStamp"); } set { this["timeStamp"] = value; } }
            public bool IstimeStampNull() { return this.IsNull("timeStamp"); }
            public global::System.Guid cameraID { get { return Value<global::System.Guid>("cameraID"); } set { this["cameraID"] = value; } }
            public bool IscameraIDNull() { return this.IsNull("cameraID"); }
            public global::System.Guid readID { get { return Value<global::System.Guid>("readID"); } set { this["readID"] = value; } }
            public bool IsreadIDNull() { return this.IsNull("readID"); }
            public string purpose { get { return Value<string>("purpose"); } set { this["purpose"] = value; } }
            public bool IspurposeNull() { return this.IsNull("purpose"); }
            public byte[] data { get { return Value<byte[]>("data"); } set { this["data"] = value; } }
            public bool IsdataNull() { return this.IsNull("data"); }
            public double arcLengthDistance { get { return Value<double>("arcLengthDistance"); } set { this["arcLengthDistance"] = value; } }
            public bool IsarcLengthDistanceNull() { return this.IsNull("arcLengthDistance"); }
            public byte[] watermark { get { return Value<byte[]>("watermark"); } set { this["watermark"] = value; } }
            public bool IswatermarkNull() { return this.IsNull("watermark"); }
            public global::System.Guid hitID { get { return Value<global::System.Guid>("hitID"); } set { this["hitID"] = value; } }
            public bool IshitIDNull() { return this.IsNull("hitID"); }
            public global::System.Guid hotlistCategoryID { get { return Value<global::System.Guid>("hotlistCategoryID"); } set { this["hotlistCategoryID"] = value; } }
            public bool IshotlistCategoryIDNull() { return this.IsNull("hotlistCategoryID"); }
            public string userAction { get { return Value<string>("userAction"); } set { this["userAction"] = value; } }
            public bool IsuserActionNull() { return this.IsNull("userAction"); }

            private TValue Value<TValue>(string column) {
                if (this.IsNull(column)) {
                    throw new global::System.Data.StrongTypingException("The value for column '" + column + "' in table 'Images' is DBNull.", null);
                }
                return (TValue)this[column];
            }
        }

        public class ImagesRowChangeEvent : global::System.EventArgs {
            public ImagesRowChangeEvent(ImagesRow row, global::System.Data.DataRowAction action) {
                this.Row = row;
                this.Action = action;
            }

            public ImagesRow Row { get; }

            public global::System.Data.DataRowAction Action { get; }
        }

        public delegate void ReadsRowChangeEventHandler(object sender, ReadsRowChangeEvent e);

        [global::System.Serializable()]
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

            protected ReadsDataTable(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : base(info, context) { }

            public int Count { get { return this.Rows.Count; } }

            public ReadsRow this[int index] { get { return ((ReadsRow)(this.Rows[index])); } }

            public event ReadsRowChangeEventHandler ReadsRowChanged;

            protected override global::System.Data.DataTable CreateInstance() { return new ReadsDataTable(); }

            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) { return new ReadsRow(builder); }

            protected override global::System.Type GetRowType() { return typeof(ReadsRow); }

            protected override void OnRowChanged(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanged(e);
                this.ReadsRowChanged?.Invoke(this, new ReadsRowChangeEvent(((ReadsRow)(e.Row)), e.Action));
            }
        }

        public partial class ReadsRow : global::System.Data.DataRow {
            internal ReadsRow(global::System.Data.DataRowBuilder rb) : base(rb) { }

            /// <summary>
            /// Copy of the row that stays readable after its table is cleared or reloaded.
            /// </summary>
            public ReadsRow Clone() {
                var copy = (ReadsRow)this.Table.NewRow();
                copy.ItemArray = this.ItemArray;
                return copy;
            }

            public global::System.Guid readID { get { return Value<global::System.Guid>("readID"); } set { this["readID"] = value; } }
            public bool IsreadIDNull() { return this.IsNull("readID"); }
            public global::System.DateTime timeStamp { get { return Value<global::System.DateTime>("timeStamp"); } set { this["timeStamp"] = value; } }
            public bool IstimeStampNull() { return this.IsNull("timeStamp"); }
            public string source { get { return Value<string>("source"); } set { this["source"] = value; } }
            public bool IssourceNull() { return this.IsNull("source"); }
            public string plateOrPrimaryIdentifier { get { return Value<string>("plateOrPrimaryIdentifier"); } set { this["plateOrPrimaryIdentifier"] = value; } }
            public bool IsplateOrPrimaryIdentifierNull() { return this.IsNull("plateOrPrimaryIdentifier"); }
            public global::System.Guid unitStateID { get { return Value<global::System.Guid>("unitStateID"); } set { this["unitStateID"] = value; } }
            public bool IsunitStateIDNull() { return this.IsNull("unitStateID"); }
            public global::System.Guid unitID { get { return Value<global::System.Guid>("unitID"); } set { this["unitID"] = value; } }
            public bool IsunitIDNull() { return this.IsNull("unitID"); }
            public double latitude { get { return Value<double>("latitude"); } set { this["latitude"] = value; } }
            public bool IslatitudeNull() { return this.IsNull("latitude"); }
            public double longitude { get { return Value<double>("longitude"); } set { this["longitude"] = value; } }
            public bool IslongitudeNull() { return this.IsNull("longitude"); }
            public global::System.Guid userID { get { return Value<global::System.Guid>("userID"); } set { this["userID"] = value; } }
            public bool IsuserIDNull() { return this.IsNull("userID"); }
            public string analyticsInfo { get { return Value<string>("analyticsInfo"); } set { this["analyticsInfo"] = value; } }
            public bool IsanalyticsInfoNull() { return this.IsNull("analyticsInfo"); }
            public byte[] watermark { get { return Value<byte[]>("watermark"); } set { this["watermark"] = value; } }
            public bool IswatermarkNull() { return this.IsNull("watermark"); }

            private TValue Value<TValue>(string column) {
                if (this.IsNull(column)) {
                    throw new global::System.Data.StrongTypingException("The value for column '" + column + "' in table 'Reads' is DBNull.", null);
                }
                return (TValue)this[column];
            }
        }

        public class ReadsRowChangeEvent : global::System.EventArgs {
            public ReadsRowChangeEvent(ReadsRow row, global::System.Data.DataRowAction action) {
                this.Row = row;
                this.Action = action;
            }

            public ReadsRow Row { get; }

            public global::System.Data.DataRowAction Action { get; }
        }

        public delegate void ManualHotlistEntriesRowChangeEventHandler(object sender, ManualHotlistEntriesRowChangeEvent e);

        [global::System.Serializable()]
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

            protected ManualHotlistEntriesDataTable(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : base(info, context) { }

            public int Count { get { return this.Rows.Count; } }

            public ManualHotlistEntriesRow this[int index] { get { return ((ManualHotlistEntriesRow)(this.Rows[index])); } }

            public event ManualHotlistEntriesRowChangeEventHandler ManualHotlistEntriesRowChanged;

            protected override global::System.Data.DataTable CreateInstance() { return new ManualHotlistEntriesDataTable(); }

            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) { return new ManualHotlistEntriesRow(builder); }

            protected override global::System.Type GetRowType() { return typeof(ManualHotlistEntriesRow); }

            protected override void OnRowChanged(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanged(e);
                this.ManualHotlistEntriesRowChanged?.Invoke(this, new ManualHotlistEntriesRowChangeEvent(((ManualHotlistEntriesRow)(e.Row)), e.Action));
            }
        }

        public partial class ManualHotlistEntriesRow : global::System.Data.DataRow {
            internal ManualHotlistEntriesRow(global::System.Data.DataRowBuilder rb) : base(rb) { }

            /// <summary>
            /// Copy of the row that stays readable after its table is cleared or reloaded.
            /// </summary>
            public ManualHotlistEntriesRow Clone() {
                var copy = (ManualHotlistEntriesRow)this.Table.NewRow();
                copy.ItemArray = this.ItemArray;
                return copy;
            }

            public global::System.Guid manualHotlistEntryID { get { return Value<global::System.Guid>("manualHotlistEntryID"); } set { this["manualHotlistEntryID"] = value; } }
            public bool IsmanualHotlistEntryIDNull() { return this.IsNull("manualHotlistEntryID"); }
            public global::System.DateTime timeStamp { get { return Value<global::System.DateTime>("timeStamp"); } set { this["timeStamp"] = value; } }
            public bool IstimeStampNull() { return this.IsNull("timeStamp"); }
            public string plate { get { return Value<string>("plate"); } set { this["plate"] = value; } }
            public bool IsplateNull() { return this.IsNull("plate"); }
            public string state { get { return Value<string>("state"); } set { this["state"] = value; } }
            public bool IsstateNull() { return this.IsNull("state"); }
            public global::System.Guid hotlistCategoryID { get { return Value<global::System.Guid>("hotlistCategoryID"); } set { this["hotlistCategoryID"] = value; } }
            public bool IshotlistCategoryIDNull() { return this.IsNull("hotlistCategoryID"); }
            public global::System.Guid userID { get { return Value<global::System.Guid>("userID"); } set { this["userID"] = value; } }
            public bool IsuserIDNull() { return this.IsNull("userID"); }
            public int expiryDays { get { return Value<int>("expiryDays"); } set { this["expiryDays"] = value; } }
            public bool IsexpiryDaysNull() { return this.IsNull("expiryDays"); }
            public string comment { get { return Value<string>("comment"); } set { this["comment"] = value; } }
            public bool IscommentNull() { return this.IsNull("comment"); }
            public string attributes { get { return Value<string>("attributes"); } set { this["attributes"] = value; } }
            public bool IsattributesNull() { return this.IsNull("attributes"); }
            public global::System.Guid readID { get { return Value<global::System.Guid>("readID"); } set { this["readID"] = value; } }
            public bool IsreadIDNull() { return this.IsNull("readID"); }
            public global::System.Guid hitID { get { return Value<global::System.Guid>("hitID"); } set { this["hitID"] = value; } }
            public bool IshitIDNull() { return this.IsNull("hitID"); }
            public string userAction { get { return Value<string>("userAction"); } set { this["userAction"] = value; } }
            public bool IsuserActionNull() { return this.IsNull("userAction"); }

            private TValue Value<TValue>(string column) {
                if (this.IsNull(column)) {
                    throw new global::System.Data.StrongTypingException("The value for column '" + column + "' in table 'ManualHotlistEntries' is DBNull.", null);
                }
                return (TValue)this[column];
            }
        }

        public class ManualHotlistEntriesRowChangeEvent : global::System.EventArgs {
            public ManualHotlistEntriesRowChangeEvent(ManualHotlistEntriesRow row, global::System.Data.DataRowAction action) {
                this.Row = row;
                this.Action = action;
            }

            public ManualHotlistEntriesRow Row { get; }

            public global::System.Data.DataRowAction Action { get; }
        }

        [global::System.Serializable()]
        public partial class UserLoginsDataTable : global::System.Data.TypedTableBase<UserLoginsRow> {
            public UserLoginsDataTable() {
                this.TableName = "UserLogins";
                this.Columns.Add(new global::System.Data.DataColumn("userLoginID", typeof(global::System.Guid)));
                this.Columns.Add(new global::System.Data.DataColumn("userID", typeof(global::System.Guid)));
                this.Columns.Add(new global::System.Data.DataColumn("unitID", typeof(global::System.Guid)));
                this.Columns.Add(new global::System.Data.DataColumn("logInTime", typeof(global::System.DateTime)));
                this.Columns.Add(new global::System.Data.DataColumn("logOutTime", typeof(global::System.DateTime)));
            }

            protected UserLoginsDataTable(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : base(info, context) { }

            public int Count { get { return this.Rows.Count; } }

            public UserLoginsRow this[int index] { get { return ((UserLoginsRow)(this.Rows[index])); } }

            public event UserLoginsRowChangeEventHandler UserLoginsRowChanged;

            protected override global::System.Data.DataTable CreateInstance() { return new UserLoginsDataTable(); }

            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) { return new UserLoginsRow(builder); }

            protected override global::System.Type GetRowType() { return typeof(UserLoginsRow); }

            protected override void OnRowChanged(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanged(e);
                this.UserLoginsRowChanged?.Invoke(this, new UserLoginsRowChangeEvent(((UserLoginsRow)(e.Row)), e.Action));
            }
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
            public bool IsuserLoginIDNull() { return this.IsNull("userLoginID"); }
            public global::System.Guid userID { get { return Value<global::System.Guid>("userID"); } set { this["userID"] = value; } }
            public bool IsuserIDNull() { return this.IsNull("userID"); }
            public global::System.Guid unitID { get { return Value<global::System.Guid>("unitID"); } set { this["unitID"] = value; } }
            public bool IsunitIDNull() { return this.IsNull("unitID"); }
            public global::System.DateTime logInTime { get { return Value<global::System.DateTime>("logInTime"); } set { this["logInTime"] = value; } }
            public bool IslogInTimeNull() { return this.IsNull("logInTime"); }
            public global::System.DateTime logOutTime { get { return Value<global::System.DateTime>("logOutTime"); } set { this["logOutTime"] = value; } }
            public bool IslogOutTimeNull() { return this.IsNull("logOutTime"); }

            private TValue Value<TValue>(string column) {
                if (this.IsNull(column)) {
                    throw new global::System.Data.StrongTypingException("The value for column '" + column + "' in table 'UserLogins' is DBNull.", null);
                }
                return (TValue)this[column];
            }
        }

        public class UserLoginsRowChangeEvent : global::System.EventArgs {
            public UserLoginsRowChangeEvent(UserLoginsRow row, global::System.Data.DataRowAction action) {
                this.Row = row;
                this.Action = action;
            }

            public UserLoginsRow Row { get; }

            public global::System.Data.DataRowAction Action { get; }
        }

        public delegate void HitsRowChangeEventHandler(object sender, HitsRowChangeEvent e);

        [global::System.Serializable()]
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

            protected HitsDataTable(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : base(info, context) { }

            public int Count { get { return this.Rows.Count; } }

            public HitsRow this[int index] { get { return ((HitsRow)(this.Rows[index])); } }

            public event HitsRowChangeEventHandler HitsRowChanged;

            protected override global::System.Data.DataTable CreateInstance() { return new HitsDataTable(); }

            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) { return new HitsRow(builder); }

            protected override global::System.Type GetRowType() { return typeof(HitsRow); }

            protected override void OnRowChanged(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanged(e);
                this.HitsRowChanged?.Invoke(this, new HitsRowChangeEvent(((HitsRow)(e.Row)), e.Action));
            }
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
            public bool IshitIDNull() { return this.IsNull("hitID"); }
            public global::System.Guid readID { get { return Value<global::System.Guid>("readID"); } set { this["readID"] = value; } }
            public bool IsreadIDNull() { return this.IsNull("readID"); }
            public global::System.DateTime dateTimeStamp { get { return Value<global::System.DateTime>("dateTimeStamp"); } set { this["dateTimeStamp"] = value; } }
            public bool IsdateTimeStampNull() { return this.IsNull("dateTimeStamp"); }
            public global::System.Guid hotlistCategoryID { get { return Value<global::System.Guid>("hotlistCategoryID"); } set { this["hotlistCategoryID"] = value; } }
            public bool IshotlistCategoryIDNull() { return this.IsNull("hotlistCategoryID"); }
            public string matchPlate { get { return Value<string>("matchPlate"); } set { this["matchPlate"] = value; } }
            public bool IsmatchPlateNull() { return this.IsNull("matchPlate"); }
            public string displayPlate { get { return Value<string>("displayPlate"); } set { this["displayPlate"] = value; } }
            public bool IsdisplayPlateNull() { return this.IsNull("displayPlate"); }
            public string matchState { get { return Value<string>("matchState"); } set { this["matchState"] = value; } }
            public bool IsmatchStateNull() { return this.IsNull("matchState"); }
            public string userAction { get { return Value<string>("userAction"); } set { this["userAction"] = value; } }
            public bool IsuserActionNull() { return this.IsNull("userAction"); }
            public bool acceptedHitCanEnforce { get { return Value<bool>("acceptedHitCanEnforce"); } set { this["acceptedHitCanEnforce"] = value; } }
            public bool IsacceptedHitCanEnforceNull() { return this.IsNull("acceptedHitCanEnforce"); }
            public bool acceptedHitCanNotEnforce { get { return Value<bool>("acceptedHitCanNotEnforce"); } set { this["acceptedHitCanNotEnforce"] = value; } }
            public bool IsacceptedHitCanNotEnforceNull() { return this.IsNull("acceptedHitCanNotEnforce"); }
            public byte[] watermark { get { return Value<byte[]>("watermark"); } set { this["watermark"] = value; } }
            public bool IswatermarkNull() { return this.IsNull("watermark"); }

            private TValue Value<TValue>(string column) {
                if (this.IsNull(column)) {
                    throw new global::System.Data.StrongTypingException("The value for column '" + column + "' in table 'Hits' is DBNull.", null);
                }
                return (TValue)this[column];
            }
        }

        public class HitsRowChangeEvent : global::System.EventArgs {
            public HitsRowChangeEvent(HitsRow row, global::System.Data.DataRowAction action) {
                this.Row = row;
                this.Action = action;
            }

            public HitsRow Row { get; }

            public global::System.Data.DataRowAction Action { get; }
        }

        public delegate void UnitStatesRowChangeEventHandler(object sender, UnitStatesRowChangeEvent e);

        [global::System.Serializable()]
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

            protected UnitStatesDataTable(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : base(info, context) { }

            public int Count { get { return this.Rows.Count; } }

            public UnitStatesRow this[int index] { get { return ((UnitStatesRow)(this.Rows[index])); } }

            public event UnitStatesRowChangeEventHandler UnitStatesRowChanged;

            protected override global::System.Data.DataTable CreateInstance() { return new UnitStatesDataTable(); }

            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) { return new UnitStatesRow(builder); }

            protected override global::System.Type GetRowType() { return typeof(UnitStatesRow); }

            protected override void OnRowChanged(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanged(e);
                this.UnitStatesRowChanged?.Invoke(this, new UnitStatesRowChangeEvent(((UnitStatesRow)(e.Row)), e.Action));
            }
        }

        public partial class UnitStatesRow : global::System.Data.DataRow {
            internal UnitStatesRow(global::System.Data.DataRowBuilder rb) : base(rb) { }

            /// <summary>
            /// Copy of the row that stays readable after its table is cleared or reloaded.
            /// </summary>
            public UnitStatesRow Clone() {
                var copy = (UnitStatesRow)this.Table.NewRow();
                copy.ItemArray = this.ItemArray;
                return copy;
            }

            public global::System.Guid unitStateID { get { return Value<global::System.Guid>("unitStateID"); } set { this["unitStateID"] = value; } }
            public bool IsunitStateIDNull() { return this.IsNull("unitStateID"); }
            public global::System.DateTime timeStamp { get { return Value<global::System.DateTime>("timeStamp"); } set { this["timeStamp"] = value; } }
            public bool IstimeStampNull() { return this.IsNull("timeStamp"); }
            public global::System.Guid unitID { get { return Value<global::System.Guid>("unitID"); } set { this["unitID"] = value; } }
            public bool IsunitIDNull() { return this.IsNull("unitID"); }
            public global::System.Guid userID { get { return Value<global::System.Guid>("userID"); } set { this["userID"] = value; } }
            public bool IsuserIDNull() { return this.IsNull("userID"); }
            public double latitude { get { return Value<double>("latitude"); } set { this["latitude"] = value; } }
            public bool IslatitudeNull() { return this.IsNull("latitude"); }
            public double longitude { get { return Value<double>("longitude"); } set { this["longitude"] = value; } }
            public bool IslongitudeNull() { return this.IsNull("longitude"); }
            public double heading { get { return Value<double>("heading"); } set { this["heading"] = value; } }
            public bool IsheadingNull() { return this.IsNull("heading"); }
            public double speed { get { return Value<double>("speed"); } set { this["speed"] = value; } }
            public bool IsspeedNull() { return this.IsNull("speed"); }
            public int streetNumber { get { return Value<int>("streetNumber"); } set { this["streetNumber"] = value; } }
            public bool IsstreetNumberNull() { return this.IsNull("streetNumber"); }
            public string streetName { get { return Value<string>("streetName"); } set { this["streetName"] = value; } }
            public bool IsstreetNameNull() { return this.IsNull("streetName"); }
            public string city { get { return Value<string>("city"); } set { this["city"] = value; } }
            public bool IscityNull() { return this.IsNull("city"); }
            public string postalCode { get { return Value<string>("postalCode"); } set { this["postalCode"] = value; } }
            public bool IspostalCodeNull() { return this.IsNull("postalCode"); }
            public string backwardIntersectionStreetName { get { return Value<string>("backwardIntersectionStreetName"); } set { this["backwardIntersectionStreetName"] = value; } }
            public bool IsbackwardIntersectionStreetNameNull() { return this.IsNull("backwardIntersectionStreetName"); }
            public string forwardIntersectionStreetName { get { return Value<string>("forwardIntersectionStreetName"); } set { this["forwardIntersectionStreetName"] = value; } }
            public bool IsforwardIntersectionStreetNameNull() { return this.IsNull("forwardIntersectionStreetName"); }
            public double radiusOfCurvature { get { return Value<double>("radiusOfCurvature"); } set { this["radiusOfCurvature"] = value; } }
            public bool IsradiusOfCurvatureNull() { return this.IsNull("radiusOfCurvature"); }
            public double arcLengthDistance { get { return Value<double>("arcLengthDistance"); } set { this["arcLengthDistance"] = value; } }
            public bool IsarcLengthDistanceNull() { return this.IsNull("arcLengthDistance"); }

            private TValue Value<TValue>(string column) {
                if (this.IsNull(column)) {
                    throw new global::System.Data.StrongTypingException("The value for column '" + column + "' in table 'UnitStates' is DBNull.", null);
                }
                return (TValue)this[column];
            }
        }

        public class UnitStatesRowChangeEvent : global::System.EventArgs {
            public UnitStatesRowChangeEvent(UnitStatesRow row, global::System.Data.DataRowAction action) {
                this.Row = row;
                this.Action = action;
            }

            public UnitStatesRow Row { get; }

            public global::System.Data.DataRowAction Action { get; }
        }

        public delegate void UnitActivePeriodsRowChangeEventHandler(object sender, UnitActivePeriodsRowChangeEvent e);

        [global::System.Serializable()]
        public partial class UnitActivePeriodsDataTable : global::System.Data.TypedTableBase<UnitActivePeriodsRow> {
            public UnitActivePeriodsDataTable() {
                this.TableName = "UnitActivePeriods";
                this.Columns.Add(new global::System.Data.DataColumn("unitActiveID", typeof(global::System.Guid)));
                this.Columns.Add(new global::System.Data.DataColumn("unitID", typeof(global::System.Guid)));
                this.Columns.Add(new global::System.Data.DataColumn("startTime", typeof(global::System.DateTime)));
                this.Columns.Add(new global::System.Data.DataColumn("stopTime", typeof(global::System.DateTime)));
            }

            protected UnitActivePeriodsDataTable(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : base(info, context) { }

            public int Count { get { return this.Rows.Count; } }

            public UnitActivePeriodsRow this[int index] { get { return ((UnitActivePeriodsRow)(this.Rows[index])); } }

            public event UnitActivePeriodsRowChangeEventHandler UnitActivePeriodsRowChanged;

            protected override global::System.Data.DataTable CreateInstance() { return new UnitActivePeriodsDataTable(); }

            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) { return new UnitActivePeriodsRow(builder); }

            protected override global::System.Type GetRowType() { return typeof(UnitActivePeriodsRow); }

            protected override void OnRowChanged(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanged(e);
                this.UnitActivePeriodsRowChanged?.Invoke(this, new UnitActivePeriodsRowChangeEvent(((UnitActivePeriodsRow)(e.Row)), e.Action));
            }
        }

        public partial class UnitActivePeriodsRow : global::System.Data.DataRow {
            internal UnitActivePeriodsRow(global::System.Data.DataRowBuilder rb) : base(rb) { }

            /// <summary>
            /// Copy of the row that stays readable after its table is cleared or reloaded.
            /// </summary>
            public UnitActivePeriodsRow Clone() {
                var copy = (UnitActivePeriodsRow)this.Table.NewRow();
                copy.ItemArray = this.ItemArray;
                return copy;
            }

            public global::System.Guid unitActiveID { get { return Value<global::System.Guid>("unitActiveID"); } set { this["unitActiveID"] = value; } }
            public bool IsunitActiveIDNull() { return this.IsNull("unitActiveID"); }
            public global::System.Guid unitID { get { return Value<global::System.Guid>("unitID"); } set { this["unitID"] = value; } }
            public bool IsunitIDNull() { return this.IsNull("unitID"); }
            public global::System.DateTime startTime { get { return Value<global::System.DateTime>("startTime"); } set { this["startTime"] = value; } }
            public bool IsstartTimeNull() { return this.IsNull("startTime"); }
            public global::System.DateTime stopTime { get { return Value<global::System.DateTime>("stopTime"); } set { this["stopTime"] = value; } }
            public bool IsstopTimeNull() { return this.IsNull("stopTime"); }

            private TValue Value<TValue>(string column) {
                if (this.IsNull(column)) {
                    throw new global::System.Data.StrongTypingException("The value for column '" + column + "' in table 'UnitActivePeriods' is DBNull.", null);
                }
                return (TValue)this[column];
            }
        }

        public class UnitActivePeriodsRowChangeEvent : global::System.EventArgs {
            public UnitActivePeriodsRowChangeEvent(UnitActivePeriodsRow row, global::System.Data.DataRowAction action) {
                this.Row = row;
                this.Action = action;
            }

            public UnitActivePeriodsRow Row { get; }

            public global::System.Data.DataRowAction Action { get; }
        }

        public delegate void ReadLocationsRowChangeEventHandler(object sender, ReadLocationsRowChangeEvent e);

        [global::System.Serializable()]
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

            protected ReadLocationsDataTable(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : base(info, context) { }

            public int Count { get { return this.Rows.Count; } }

            public ReadLocationsRow this[int index] { get { return ((ReadLocationsRow)(this.Rows[index])); } }

            public event ReadLocationsRowChangeEventHandler ReadLocationsRowChanged;

            protected override global::System.Data.DataTable CreateInstance() { return new ReadLocationsDataTable(); }

            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) { return new ReadLocationsRow(builder); }

            protected override global::System.Type GetRowType() { return typeof(ReadLocationsRow); }

            protected override void OnRowChanged(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanged(e);
                this.ReadLocationsRowChanged?.Invoke(this, new ReadLocationsRowChangeEvent(((ReadLocationsRow)(e.Row)), e.Action));
            }
        }

        public partial class ReadLocationsRow : global::System.Data.DataRow {
            internal ReadLocationsRow(global::System.Data.DataRowBuilder rb) : base(rb) { }

            /// <summary>
            /// Copy of the row that stays readable after its table is cleared or reloaded.
            /// </summary>
            public ReadLocationsRow Clone() {
                var copy = (ReadLocationsRow)this.Table.NewRow();
                copy.ItemArray = this.ItemArray;
                return copy;
            }

            public global::System.Guid ReadID { get { return Value<global::System.Guid>("ReadID"); } set { this["ReadID"] = value; } }
            public bool IsReadIDNull() { return this.IsNull("ReadID"); }
            public string plateOrPrimaryIdentifier { get { return Value<string>("plateOrPrimaryIdentifier"); } set { this["plateOrPrimaryIdentifier"] = value; } }
            public bool IsplateOrPrimaryIdentifierNull() { return this.IsNull("plateOrPrimaryIdentifier"); }
            public global::System.DateTime TimeStamp { get { return Value<global::System.DateTime>("TimeStamp"); } set { this["TimeStamp"] = value; } }
            public bool IsTimeStampNull() { return this.IsNull("TimeStamp"); }
            public double Latitude { get { return Value<double>("Latitude"); } set { this["Latitude"] = value; } }
            public bool IsLatitudeNull() { return this.IsNull("Latitude"); }
            public double Longitude { get { return Value<double>("Longitude"); } set { this["Longitude"] = value; } }
            public bool IsLongitudeNull() { return this.IsNull("Longitude"); }
            public global::System.Guid UnitStateID { get { return Value<global::System.Guid>("UnitStateID"); } set { this["UnitStateID"] = value; } }
            public bool IsUnitStateIDNull() { return this.IsNull("UnitStateID"); }
            public short ReadType { get { return Value<short>("ReadType"); } set { this["ReadType"] = value; } }
            public bool IsReadTypeNull() { return this.IsNull("ReadType"); }
            public int ZoneColor { get { return Value<int>("ZoneColor"); } set { this["ZoneColor"] = value; } }
            public bool IsZoneColorNull() { return this.IsNull("ZoneColor"); }
            public bool IsHit { get { return Value<bool>("IsHit"); } set { this["IsHit"] = value; } }
            public bool IsIsHitNull() { return this.IsNull("IsHit"); }
            public int priority { get { return Value<int>("priority"); } set { this["priority"] = value; } }
            public bool IspriorityNull() { return this.IsNull("priority"); }
            public bool covert { get { return Value<bool>("covert"); } set { this["covert"] = value; } }
            public bool IscovertNull() { return this.IsNull("covert"); }
            public int HitColor { get { return Value<int>("HitColor"); } set { this["HitColor"] = value; } }
            public bool IsHitColorNull() { return this.IsNull("HitColor"); }
            public string MultipleHitInfo { get { return Value<string>("MultipleHitInfo"); } set { this["MultipleHitInfo"] = value; } }
            public bool IsMultipleHitInfoNull() { return this.IsNull("MultipleHitInfo"); }

            private TValue Value<TValue>(string column) {
                if (this.IsNull(column)) {
                    throw new global::System.Data.StrongTypingException("The value for column '" + column + "' in table 'ReadLocations' is DBNull.", null);
                }
                return (TValue)this[column];
            }
        }

        public class ReadLocationsRowChangeEvent : global::System.EventArgs {
            public ReadLocationsRowChangeEvent(ReadLocationsRow row, global::System.Data.DataRowAction action) {
                this.Row = row;
                this.Action = action;
            }

            public ReadLocationsRow Row { get; }

            public global::System.Data.DataRowAction Action { get; }
        }

        public delegate void GuidsRowChangeEventHandler(object sender, GuidsRowChangeEvent e);

        [global::System.Serializable()]
        public partial class GuidsDataTable : global::System.Data.TypedTableBase<GuidsRow> {
            public GuidsDataTable() {
                this.TableName = "Guids";
                this.Columns.Add(new global::System.Data.DataColumn("Guid", typeof(global::System.Guid)));
            }

            protected GuidsDataTable(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : base(info, context) { }

            public int Count { get { return this.Rows.Count; } }

            public GuidsRow this[int index] { get { return ((GuidsRow)(this.Rows[index])); } }

            public event GuidsRowChangeEventHandler GuidsRowChanged;

            protected override global::System.Data.DataTable CreateInstance() { return new GuidsDataTable(); }

            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) { return new GuidsRow(builder); }

            protected override global::System.Type GetRowType() { return typeof(GuidsRow); }

            protected override void OnRowChanged(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanged(e);
                this.GuidsRowChanged?.Invoke(this, new GuidsRowChangeEvent(((GuidsRow)(e.Row)), e.Action));
            }
        }

        public partial class GuidsRow : global::System.Data.DataRow {
            internal GuidsRow(global::System.Data.DataRowBuilder rb) : base(rb) { }

            /// <summary>
            /// Copy of the row that stays readable after its table is cleared or reloaded.
            /// </summary>
            public GuidsRow Clone() {
                var copy = (GuidsRow)this.Table.NewRow();
                copy.ItemArray = this.ItemArray;
                return copy;
            }

            public global::System.Guid Guid { get { return Value<global::System.Guid>("Guid"); } set { this["Guid"] = value; } }
            public bool IsGuidNull() { return this.IsNull("Guid"); }

            private TValue Value<TValue>(string column) {
                if (this.IsNull(column)) {
                    throw new global::System.Data.StrongTypingException("The value for column '" + column + "' in table 'Guids' is DBNull.", null);
                }
                return (TValue)this[column];
            }
        }

        public class GuidsRowChangeEvent : global::System.EventArgs {
            public GuidsRowChangeEvent(GuidsRow row, global::System.Data.DataRowAction action) {
                this.Row = row;
                this.Action = action;
            }

            public GuidsRow Row { get; }

            public global::System.Data.DataRowAction Action { get; }
        }

        public delegate void StringsRowChangeEventHandler(object sender, StringsRowChangeEvent e);

        [global::System.Serializable()]
        public partial class StringsDataTable : global::System.Data.TypedTableBase<StringsRow> {
            public StringsDataTable() {
                this.TableName = "Strings";
                this.Columns.Add(new global::System.Data.DataColumn("String", typeof(string)));
            }

            protected StringsDataTable(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : base(info, context) { }

            public int Count { get { return this.Rows.Count; } }

            public StringsRow this[int index] { get { return ((StringsRow)(this.Rows[index])); } }

            public event StringsRowChangeEventHandler StringsRowChanged;

            protected override global::System.Data.DataTable CreateInstance() { return new StringsDataTable(); }

            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) { return new StringsRow(builder); }

            protected override global::System.Type GetRowType() { return typeof(StringsRow); }

            protected override void OnRowChanged(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanged(e);
                this.StringsRowChanged?.Invoke(this, new StringsRowChangeEvent(((StringsRow)(e.Row)), e.Action));
            }
        }

        public partial class StringsRow : global::System.Data.DataRow {
            internal StringsRow(global::System.Data.DataRowBuilder rb) : base(rb) { }

            /// <summary>
            /// Copy of the row that stays readable after its table is cleared or reloaded.
            /// </summary>
            public StringsRow Clone() {
                var copy = (StringsRow)this.Table.NewRow();
                copy.ItemArray = this.ItemArray;
                return copy;
            }

            public string String { get { return Value<string>("String"); } set { this["String"] = value; } }
            public bool IsStringNull() { return this.IsNull("String"); }

            private TValue Value<TValue>(string column) {
                if (this.IsNull(column)) {
                    throw new global::System.Data.StrongTypingException("The value for column '" + column + "' in table 'Strings' is DBNull.", null);
                }
                return (TValue)this[column];
            }
        }

        public class StringsRowChangeEvent : global::System.EventArgs {
            public StringsRowChangeEvent(StringsRow row, global::System.Data.DataRowAction action) {
                this.Row = row;
                this.Action = action;
            }

            public StringsRow Row { get; }

            public global::System.Data.DataRowAction Action { get; }
        }

        public delegate void DatabaseInfoRowChangeEventHandler(object sender, DatabaseInfoRowChangeEvent e);

        [global::System.Serializable()]
        public partial class DatabaseInfoDataTable : global::System.Data.TypedTableBase<DatabaseInfoRow> {
            public DatabaseInfoDataTable() {
                this.TableName = "DatabaseInfo";
                this.Columns.Add(new global::System.Data.DataColumn("versionGuid", typeof(global::System.Guid)));
                this.Columns.Add(new global::System.Data.DataColumn("databaseUpdateDate", typeof(global::System.DateTime)));
            }

            protected DatabaseInfoDataTable(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : base(info, context) { }

            public int Count { get { return this.Rows.Count; } }

            public DatabaseInfoRow this[int index] { get { return ((DatabaseInfoRow)(this.Rows[index])); } }

            public event DatabaseInfoRowChangeEventHandler DatabaseInfoRowChanged;

            protected override global::System.Data.DataTable CreateInstance() { return new DatabaseInfoDataTable(); }

            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) { return new DatabaseInfoRow(builder); }

            protected override global::System.Type GetRowType() { return typeof(DatabaseInfoRow); }

            protected override void OnRowChanged(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanged(e);
                this.DatabaseInfoRowChanged?.Invoke(this, new DatabaseInfoRowChangeEvent(((DatabaseInfoRow)(e.Row)), e.Action));
            }
        }

        public partial class DatabaseInfoRow : global::System.Data.DataRow {
            internal DatabaseInfoRow(global::System.Data.DataRowBuilder rb) : base(rb) { }

            /// <summary>
            /// Copy of the row that stays readable after its table is cleared or reloaded.
            /// </summary>
            public DatabaseInfoRow Clone() {
                var copy = (DatabaseInfoRow)this.Table.NewRow();
                copy.ItemArray = this.ItemArray;
                return copy;
            }

            public global::System.Guid versionGuid { get { return Value<global::System.Guid>("versionGuid"); } set { this["versionGuid"] = value; } }
            public bool IsversionGuidNull() { return this.IsNull("versionGuid"); }
            public global::System.DateTime databaseUpdateDate { get { return Value<global::System.DateTime>("databaseUpdateDate"); } set { this["databaseUpdateDate"] = value; } }
            public bool IsdatabaseUpdateDateNull() { return this.IsNull("databaseUpdateDate"); }

            private TValue Value<TValue>(string column) {
                if (this.IsNull(column)) {
                    throw new global::System.Data.StrongTypingException("The value for column '" + column + "' in table 'DatabaseInfo' is DBNull.", null);
                }
                return (TValue)this[column];
            }
        }

        public class DatabaseInfoRowChangeEvent : global::System.EventArgs {
            public DatabaseInfoRowChangeEvent(DatabaseInfoRow row, global::System.Data.DataRowAction action) {
                this.Row = row;
                this.Action = action;
            }

            public DatabaseInfoRow Row { get; }

            public global::System.Data.DataRowAction Action { get; }
        }

        public delegate void LinksRowChangeEventHandler(object sender, LinksRowChangeEvent e);

        [global::System.Serializable()]
        public partial class LinksDataTable : global::System.Data.TypedTableBase<LinksRow> {
            public LinksDataTable() {
                this.TableName = "Links";
                this.Columns.Add(new global::System.Data.DataColumn("linkID", typeof(global::System.Guid)));
            }

            protected LinksDataTable(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : base(info, context) { }

            public int Count { get { return this.Rows.Count; } }

            public LinksRow this[int index] { get { return ((LinksRow)(this.Rows[index])); } }

            public event LinksRowChangeEventHandler LinksRowChanged;

            protected override global::System.Data.DataTable CreateInstance() { return new LinksDataTable(); }

            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) { return new LinksRow(builder); }

            protected override global::System.Type GetRowType() { return typeof(LinksRow); }

            protected override void OnRowChanged(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanged(e);
                this.LinksRowChanged?.Invoke(this, new LinksRowChangeEvent(((LinksRow)(e.Row)), e.Action));
            }
        }

        public partial class LinksRow : global::System.Data.DataRow {
            internal LinksRow(global::System.Data.DataRowBuilder rb) : base(rb) { }

            /// <summary>
            /// Copy of the row that stays readable after its table is cleared or reloaded.
            /// </summary>
            public LinksRow Clone() {
                var copy = (LinksRow)this.Table.NewRow();
                copy.ItemArray = this.ItemArray;
                return copy;
            }

            public global::System.Guid linkID { get { return Value<global::System.Guid>("linkID"); } set { this["linkID"] = value; } }
            public bool IslinkIDNull() { return this.IsNull("linkID"); }

            private TValue Value<TValue>(string column) {
                if (this.IsNull(column)) {
                    throw new global::System.Data.StrongTypingException("The value for column '" + column + "' in table 'Links' is DBNull.", null);
                }
                return (TValue)this[column];
            }
        }

        public class LinksRowChangeEvent : global::System.EventArgs {
            public LinksRowChangeEvent(LinksRow row, global::System.Data.DataRowAction action) {
                this.Row = row;
                this.Action = action;
            }

            public LinksRow Row { get; }

            public global::System.Data.DataRowAction Action { get; }
        }

        public delegate void ReadLinksRowChangeEventHandler(object sender, ReadLinksRowChangeEvent e);

        [global::System.Serializable()]
        public partial class ReadLinksDataTable : global::System.Data.TypedTableBase<ReadLinksRow> {
            public ReadLinksDataTable() {
                this.TableName = "ReadLinks";
                this.Columns.Add(new global::System.Data.DataColumn("readID", typeof(global::System.Guid)));
                this.Columns.Add(new global::System.Data.DataColumn("linkID", typeof(global::System.Guid)));
            }

            protected ReadLinksDataTable(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : base(info, context) { }

            public int Count { get { return this.Rows.Count; } }

            public ReadLinksRow this[int index] { get { return ((ReadLinksRow)(this.Rows[index])); } }

            public event ReadLinksRowChangeEventHandler ReadLinksRowChanged;

            protected override global::System.Data.DataTable CreateInstance() { return new ReadLinksDataTable(); }

            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) { return new ReadLinksRow(builder); }

            protected override global::System.Type GetRowType() { return typeof(ReadLinksRow); }

            protected override void OnRowChanged(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanged(e);
                this.ReadLinksRowChanged?.Invoke(this, new ReadLinksRowChangeEvent(((ReadLinksRow)(e.Row)), e.Action));
            }
        }

        public partial class ReadLinksRow : global::System.Data.DataRow {
            internal ReadLinksRow(global::System.Data.DataRowBuilder rb) : base(rb) { }

            /// <summary>
            /// Copy of the row that stays readable after its table is cleared or reloaded.
            /// </summary>
            public ReadLinksRow Clone() {
                var copy = (ReadLinksRow)this.Table.NewRow();
                copy.ItemArray = this.ItemArray;
                return copy;
            }

            public global::System.Guid readID { get { return Value<global::System.Guid>("readID"); } set { this["readID"] = value; } }
            public bool IsreadIDNull() { return this.IsNull("readID"); }
            public global::System.Guid linkID { get { return Value<global::System.Guid>("linkID"); } set { this["linkID"] = value; } }
            public bool IslinkIDNull() { return this.IsNull("linkID"); }

            private TValue Value<TValue>(string column) {
                if (this.IsNull(column)) {
                    throw new global::System.Data.StrongTypingException("The value for column '" + column + "' in table 'ReadLinks' is DBNull.", null);
                }
                return (TValue)this[column];
            }
        }

        public class ReadLinksRowChangeEvent : global::System.EventArgs {
            public ReadLinksRowChangeEvent(ReadLinksRow row, global::System.Data.DataRowAction action) {
                this.Row = row;
                this.Action = action;
            }

            public ReadLinksRow Row { get; }

            public global::System.Data.DataRowAction Action { get; }
        }

        public delegate void TireImagesRowChangeEventHandler(object sender, TireImagesRowChangeEvent e);

        [global::System.Serializable()]
        public partial class TireImagesDataTable : global::System.Data.TypedTableBase<TireImagesRow> {
            public TireImagesDataTable() {
                this.TableName = "TireImages";
                this.Columns.Add(new global::System.Data.DataColumn("imageID", typeof(global::System.Guid)));
                this.Columns.Add(new global::System.Data.DataColumn("timeStamp", typeof(global::System.DateTime)));
                this.Columns.Add(new global::System.Data.DataColumn("cameraID", typeof(global::System.Guid)));
                this.Columns.Add(new global::System.Data.DataColumn("data", typeof(byte[])));
                this.Columns.Add(new global::System.Data.DataColumn("arcLengthDistance", typeof(double)));
            }

            protected TireImagesDataTable(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : base(info, context) { }

            public int Count { get { return this.Rows.Count; } }

            public TireImagesRow this[int index] { get { return ((TireImagesRow)(this.Rows[index])); } }

            public event TireImagesRowChangeEventHandler TireImagesRowChanged;

            protected override global::System.Data.DataTable CreateInstance() { return new TireImagesDataTable(); }

            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) { return new TireImagesRow(builder); }

            protected override global::System.Type GetRowType() { return typeof(TireImagesRow); }

            protected override void OnRowChanged(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanged(e);
                this.TireImagesRowChanged?.Invoke(this, new TireImagesRowChangeEvent(((TireImagesRow)(e.Row)), e.Action));
            }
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
            public bool IsimageIDNull() { return this.IsNull("imageID"); }
            public global::System.DateTime timeStamp { get { return Value<global::System.DateTime>("timeStamp"); } set { this["timeStamp"] = value; } }
            public bool IstimeStampNull() { return this.IsNull("timeStamp"); }
            public global::System.Guid cameraID { get { return Value<global::System.Guid>("cameraID"); } set { this["cameraID"] = value; } }
            public bool IscameraIDNull() { return this.IsNull("cameraID"); }
            public byte[] data { get { return Value<byte[]>("data"); } set { this["data"] = value; } }
            public bool IsdataNull() { return this.IsNull("data"); }
            public double arcLengthDistance { get { return Value<double>("arcLengthDistance"); } set { this["arcLengthDistance"] = value; } }
            public bool IsarcLengthDistanceNull() { return this.IsNull("arcLengthDistance"); }

            private TValue Value<TValue>(string column) {
                if (this.IsNull(column)) {
                    throw new global::System.Data.StrongTypingException("The value for column '" + column + "' in table 'TireImages' is DBNull.", null);
                }
                return (TValue)this[column];
            }
        }

        public class TireImagesRowChangeEvent : global::System.EventArgs {
            public TireImagesRowChangeEvent(TireImagesRow row, global::System.Data.DataRowAction action) {
                this.Row = row;
                this.Action = action;
            }

            public TireImagesRow Row { get; }

            public global::System.Data.DataRowAction Action { get; }
        }

    }
}
