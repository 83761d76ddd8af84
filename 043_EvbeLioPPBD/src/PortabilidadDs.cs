/*
 * Defines a DataSet of five typed tables for portability requests: the requests, entity
 * connections, motives, a catalogue of tables, and the link from a request to its tables. Each
 * table sets its name and adds its columns in its constructor. Each also overrides GetRowType and
 * NewRowFromBuilder, so every row it makes is its own row class. The DataSet properties find each
 * table by its TableName string, and the row properties read and write by column-name string. So
 * the names in the constructors, properties and accessors must agree exactly. No keys, relations
 * or null rules are declared on any column.
 */
using System;
using System.Data;

namespace EvbeLio.PP.BD
{
    /// <summary>
    /// DataSet tipado de PortabilidadBD, en su forma más simple: las tablas de solicitudes, conexiones, motivos y tablas con las columnas que leen sus consultas LINQ.
    /// </summary>
    public class PortabilidadDs : DataSet
    {
        /// <summary>
        /// All five tables are built up front, so each typed property returns a table even before
        /// anything is loaded.
        /// </summary>
        public PortabilidadDs()
        {
            DataSetName = "PortabilidadDs";
            // Each table's name comes from its own constructor. Adding two tables with the same
            // name would throw DuplicateNameException.
            Tables.Add(new PORTABILIDADSOLICITUD_TPPDataTable());
            Tables.Add(new CONEXIONENTIDAD_THDataTable());
            Tables.Add(new PORTABILIDADMOTIVO_TPPDataTable());
            Tables.Add(new PORTABILIDADTABLA_TPPDataTable());
            Tables.Add(new PORTABILIDADSOLICITUDTABLA_TPPDataTable());
        }

        /// <summary>
        /// The table is looked up by name and cast on every call. If no table with that name were
        /// registered, the indexer would yield null and so would this property.
        /// </summary>
        public PORTABILIDADSOLICITUD_TPPDataTable PORTABILIDADSOLICITUD_TPP
        {
            get { return (PORTABILIDADSOLICITUD_TPPDataTable)Tables["PORTABILIDADSOLICITUD_TPP"]; }
        }

        /// <summary>
        /// Same lookup pattern as above. The string must equal the TableName set in the
        /// CONEXIONENTIDAD_THDataTable constructor.
        /// </summary>
        public CONEXIONENTIDAD_THDataTable CONEXIONENTIDAD_TH
        {
            get { return (CONEXIONENTIDAD_THDataTable)Tables["CONEXIONENTIDAD_TH"]; }
        }

        public PORTABILIDADMOTIVO_TPPDataTable PORTABILIDADMOTIVO_TPP
        {
            get { return (PORTABILIDADMOTIVO_TPPDataTable)Tables["PORTABILIDADMOTIVO_TPP"]; }
        }

        public PORTABILIDADTABLA_TPPDataTable PORTABILIDADTABLA_TPP
        {
            get { return (PORTABILIDADTABLA_TPPDataTable)Tables["PORTABILIDADTABLA_TPP"]; }
        }

        /// <summary>
        /// This property returns the link table between requests and catalogued tables, found by
        /// its name in the same way.
        /// </summary>
        public PORTABILIDADSOLICITUDTABLA_TPPDataTable PORTABILIDADSOLICITUDTABLA_TPP
        {
            get { return (PORTABILIDADSOLICITUDTABLA_TPPDataTable)Tables["PORTABILIDADSOLICITUDTABLA_TPP"]; }
        }

        /// <summary>
        /// Request table with twelve columns. In its row class only ConexionDestino, ConexionOrigen
        /// and OBSERVACIONES have IsNull helpers, so only those three can be tested for DBNull
        /// through typed methods.
        /// </summary>
        public class PORTABILIDADSOLICITUD_TPPDataTable : TypedTableBase<PORTABILIDADSOLICITUD_TPPRow>
        {
            /// <summary>
            /// Columns.Add(name, type) leaves AllowDBNull true and DefaultValue as DBNull, so a new
            /// row starts with every column DBNull.
            /// </summary>
            public PORTABILIDADSOLICITUD_TPPDataTable() : base()
            {
                TableName = "PORTABILIDADSOLICITUD_TPP";
                Columns.Add("CODPORTABILIDADSOLICITUD", typeof(decimal));
                // Both connection codes are stored as strings, matching the string CODCONEXION
                // column of CONEXIONENTIDAD_TH.
                Columns.Add("CODCONEXIONSOLICITA", typeof(string));
                Columns.Add("CODCONEXIONDESTINO", typeof(string));
                Columns.Add("ConexionDestino", typeof(string));
                Columns.Add("ConexionOrigen", typeof(string));
                Columns.Add("CODPORTABILIDADMOTIVO", typeof(decimal));
                Columns.Add("CODEMPLEADO", typeof(decimal));
                Columns.Add("USUARIO", typeof(string));
                Columns.Add("ESTADO", typeof(string));
                Columns.Add("OBSERVACIONES", typeof(string));
                Columns.Add("FECHACREACION", typeof(DateTime));
                Columns.Add("FECHAMODIFICACION", typeof(DateTime));
            }

            /// <summary>
            /// The cast holds for every row, because NewRowFromBuilder creates all of them. An
            /// index outside the row range throws.
            /// </summary>
            public PORTABILIDADSOLICITUD_TPPRow this[int index]
            {
                get { return (PORTABILIDADSOLICITUD_TPPRow)Rows[index]; }
            }

            /// <summary>
            /// Reports the row class this table holds. It names the same class that
            /// NewRowFromBuilder builds, so the two stay consistent.
            /// </summary>
            protected override Type GetRowType()
            {
                return typeof(PORTABILIDADSOLICITUD_TPPRow);
            }

            /// <summary>
            /// NewRow and the load paths call this, so each row is this class. The row adds no
            /// state of its own beyond DataRow.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new PORTABILIDADSOLICITUD_TPPRow(builder);
            }
        }

        public class PORTABILIDADSOLICITUD_TPPRow : DataRow
        {
            /// <summary>
            /// The constructor is internal, so outside this assembly rows come only from the
            /// table's NewRow.
            /// </summary>
            internal PORTABILIDADSOLICITUD_TPPRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// Reads go through the column-name indexer and an unboxing cast. A DBNull value throws
            /// InvalidCastException, and a name with no matching column throws ArgumentException.
            /// </summary>
            public decimal CODPORTABILIDADSOLICITUD
            {
                get { return (decimal)this["CODPORTABILIDADSOLICITUD"]; }
                set { this["CODPORTABILIDADSOLICITUD"] = value; }
            }

            public string CODCONEXIONSOLICITA
            {
                get { return (string)this["CODCONEXIONSOLICITA"]; }
                set { this["CODCONEXIONSOLICITA"] = value; }
            }

            public string CODCONEXIONDESTINO
            {
                get { return (string)this["CODCONEXIONDESTINO"]; }
                set { this["CODCONEXIONDESTINO"] = value; }
            }

            public string ConexionDestino
            {
                get { return (string)this["ConexionDestino"]; }
                set { this["ConexionDestino"] = value; }
            }

            /// <summary>
            /// Check this before reading ConexionDestino. For example, a row from NewRow with only
            /// the code columns set returns true here, and reading the property would throw.
            /// </summary>
            public bool IsConexionDestinoNull()
            {
                return IsNull("ConexionDestino");
            }

            public string ConexionOrigen
            {
                get { return (string)this["ConexionOrigen"]; }
                set { this["ConexionOrigen"] = value; }
            }

            public bool IsConexionOrigenNull()
            {
                return IsNull("ConexionOrigen");
            }

            /// <summary>
            /// The motive code has the same name and type as the key column of
            /// PORTABILIDADMOTIVO_TPP. No DataRelation links the two, so matching them is left to
            /// whoever reads both tables.
            /// </summary>
            public decimal CODPORTABILIDADMOTIVO
            {
                get { return (decimal)this["CODPORTABILIDADMOTIVO"]; }
                set { this["CODPORTABILIDADMOTIVO"] = value; }
            }

            public decimal CODEMPLEADO
            {
                get { return (decimal)this["CODEMPLEADO"]; }
                set { this["CODEMPLEADO"] = value; }
            }

            public string USUARIO
            {
                get { return (string)this["USUARIO"]; }
                set { this["USUARIO"] = value; }
            }

            public string ESTADO
            {
                get { return (string)this["ESTADO"]; }
                set { this["ESTADO"] = value; }
            }

            public string OBSERVACIONES
            {
                get { return (string)this["OBSERVACIONES"]; }
                set { this["OBSERVACIONES"] = value; }
            }

            /// <summary>
            /// Besides the two Conexion columns, this is the only null test in the row. USUARIO,
            /// ESTADO and both CODCONEXION columns throw when read as DBNull.
            /// </summary>
            public bool IsOBSERVACIONESNull()
            {
                return IsNull("OBSERVACIONES");
            }

            /// <summary>
            /// Both dates are DateTime with no null test. Each must be set before it is read back
            /// through these properties.
            /// </summary>
            public DateTime FECHACREACION
            {
                get { return (DateTime)this["FECHACREACION"]; }
                set { this["FECHACREACION"] = value; }
            }

            public DateTime FECHAMODIFICACION
            {
                get { return (DateTime)this["FECHAMODIFICACION"]; }
                set { this["FECHAMODIFICACION"] = value; }
            }
        }

        /// <summary>
        /// Connection catalogue keyed by a string code. No unique constraint is declared, so
        /// duplicate CODCONEXION rows are accepted.
        /// </summary>
        public class CONEXIONENTIDAD_THDataTable : TypedTableBase<CONEXIONENTIDAD_THRow>
        {
            public CONEXIONENTIDAD_THDataTable() : base()
            {
                TableName = "CONEXIONENTIDAD_TH";
                Columns.Add("CODCONEXION", typeof(string));
                Columns.Add("CONEXIONENTIDAD", typeof(string));
                // ACTIVO is a string column, not a bool, so the flag is stored and compared as
                // text.
                Columns.Add("ACTIVO", typeof(string));
            }

            public CONEXIONENTIDAD_THRow this[int index]
            {
                get { return (CONEXIONENTIDAD_THRow)Rows[index]; }
            }

            protected override Type GetRowType()
            {
                return typeof(CONEXIONENTIDAD_THRow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new CONEXIONENTIDAD_THRow(builder);
            }
        }

        /// <summary>
        /// The connection row has no IsNull helpers, so all three columns must hold values before
        /// their getters are called.
        /// </summary>
        public class CONEXIONENTIDAD_THRow : DataRow
        {
            internal CONEXIONENTIDAD_THRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string CODCONEXION
            {
                get { return (string)this["CODCONEXION"]; }
                set { this["CODCONEXION"] = value; }
            }

            public string CONEXIONENTIDAD
            {
                get { return (string)this["CONEXIONENTIDAD"]; }
                set { this["CONEXIONENTIDAD"] = value; }
            }

            public string ACTIVO
            {
                get { return (string)this["ACTIVO"]; }
                set { this["ACTIVO"] = value; }
            }
        }

        /// <summary>
        /// Motive catalogue. Its decimal CODPORTABILIDADMOTIVO matches the same-named column of the
        /// request table in both name and type.
        /// </summary>
        public class PORTABILIDADMOTIVO_TPPDataTable : TypedTableBase<PORTABILIDADMOTIVO_TPPRow>
        {
            public PORTABILIDADMOTIVO_TPPDataTable() : base()
            {
                TableName = "PORTABILIDADMOTIVO_TPP";
                Columns.Add("CODPORTABILIDADMOTIVO", typeof(decimal));
                Columns.Add("PORTABILIDADMOTIVO", typeof(string));
                Columns.Add("ACTIVO", typeof(string));
            }

            public PORTABILIDADMOTIVO_TPPRow this[int index]
            {
                get { return (PORTABILIDADMOTIVO_TPPRow)Rows[index]; }
            }

            protected override Type GetRowType()
            {
                return typeof(PORTABILIDADMOTIVO_TPPRow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new PORTABILIDADMOTIVO_TPPRow(builder);
            }
        }

        /// <summary>
        /// Like the connection row, the motive row has no null tests, and ACTIVO is again text.
        /// </summary>
        public class PORTABILIDADMOTIVO_TPPRow : DataRow
        {
            internal PORTABILIDADMOTIVO_TPPRow(DataRowBuilder builder) : base(builder)
            {
            }

            public decimal CODPORTABILIDADMOTIVO
            {
                get { return (decimal)this["CODPORTABILIDADMOTIVO"]; }
                set { this["CODPORTABILIDADMOTIVO"] = value; }
            }

            public string PORTABILIDADMOTIVO
            {
                get { return (string)this["PORTABILIDADMOTIVO"]; }
                set { this["PORTABILIDADMOTIVO"] = value; }
            }

            public string ACTIVO
            {
                get { return (string)this["ACTIVO"]; }
                set { this["ACTIVO"] = value; }
            }
        }

        /// <summary>
        /// Catalogue of tables, one row per TABLA name. CODMODULO and the ACTIVO and ESOBLIGATORIA
        /// flags are all kept as strings.
        /// </summary>
        public class PORTABILIDADTABLA_TPPDataTable : TypedTableBase<PORTABILIDADTABLA_TPPRow>
        {
            public PORTABILIDADTABLA_TPPDataTable() : base()
            {
                TableName = "PORTABILIDADTABLA_TPP";
                Columns.Add("TABLA", typeof(string));
                Columns.Add("CODMODULO", typeof(string));
                Columns.Add("DESCRIPCION", typeof(string));
                Columns.Add("ACTIVO", typeof(string));
                Columns.Add("ESOBLIGATORIA", typeof(string));
            }

            public PORTABILIDADTABLA_TPPRow this[int index]
            {
                get { return (PORTABILIDADTABLA_TPPRow)Rows[index]; }
            }

            protected override Type GetRowType()
            {
                return typeof(PORTABILIDADTABLA_TPPRow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new PORTABILIDADTABLA_TPPRow(builder);
            }
        }

        /// <summary>
        /// Every getter here unboxes without a null test. Reading ESOBLIGATORIA on a row where it
        /// was never set throws.
        /// </summary>
        public class PORTABILIDADTABLA_TPPRow : DataRow
        {
            internal PORTABILIDADTABLA_TPPRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string TABLA
            {
                get { return (string)this["TABLA"]; }
                set { this["TABLA"] = value; }
            }

            public string CODMODULO
            {
                get { return (string)this["CODMODULO"]; }
                set { this["CODMODULO"] = value; }
            }

            public string DESCRIPCION
            {
                get { return (string)this["DESCRIPCION"]; }
                set { this["DESCRIPCION"] = value; }
            }

            public string ACTIVO
            {
                get { return (string)this["ACTIVO"]; }
                set { this["ACTIVO"] = value; }
            }

            public string ESOBLIGATORIA
            {
                get { return (string)this["ESOBLIGATORIA"]; }
                set { this["ESOBLIGATORIA"] = value; }
            }
        }

        /// <summary>
        /// Link table: one row per request and table name. Its columns repeat
        /// CODPORTABILIDADSOLICITUD from the request table and TABLA from the catalogue. No
        /// constraint enforces either link or stops the same table from repeating for one request.
        /// </summary>
        public class PORTABILIDADSOLICITUDTABLA_TPPDataTable : TypedTableBase<PORTABILIDADSOLICITUDTABLA_TPPRow>
        {
            public PORTABILIDADSOLICITUDTABLA_TPPDataTable() : base()
            {
                TableName = "PORTABILIDADSOLICITUDTABLA_TPP";
                Columns.Add("CODPORTABILIDADSOLICITUD", typeof(decimal));
                Columns.Add("TABLA", typeof(string));
                // The creation date is stored per link row, apart from the request's own
                // FECHACREACION.
                Columns.Add("FECHACREACION", typeof(DateTime));
            }

            public PORTABILIDADSOLICITUDTABLA_TPPRow this[int index]
            {
                get { return (PORTABILIDADSOLICITUDTABLA_TPPRow)Rows[index]; }
            }

            protected override Type GetRowType()
            {
                return typeof(PORTABILIDADSOLICITUDTABLA_TPPRow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new PORTABILIDADSOLICITUDTABLA_TPPRow(builder);
            }
        }

        /// <summary>
        /// As in every row class here, the properties have no null tests, so all three columns must
        /// be set before they are read.
        /// </summary>
        public class PORTABILIDADSOLICITUDTABLA_TPPRow : DataRow
        {
            internal PORTABILIDADSOLICITUDTABLA_TPPRow(DataRowBuilder builder) : base(builder)
            {
            }

            public decimal CODPORTABILIDADSOLICITUD
            {
                get { return (decimal)this["CODPORTABILIDADSOLICITUD"]; }
                set { this["CODPORTABILIDADSOLICITUD"] = value; }
            }

            public string TABLA
            {
                get { return (string)this["TABLA"]; }
                set { this["TABLA"] = value; }
            }

            public DateTime FECHACREACION
            {
                get { return (DateTime)this["FECHACREACION"]; }
                set { this["FECHACREACION"] = value; }
            }
        }
    }
}
