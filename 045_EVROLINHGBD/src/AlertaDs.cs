/*
 * Builds a serializable DataSet with three typed tables, ALERTASUSCRIPCION_TH,
 * ALERTASUSCRIPCIONXFECHA and OcurrenciaAlerta. Each table is created once in the constructor and
 * kept in a field that a read-only property returns. Each table stores its DataColumn objects in
 * fields and exposes them, and each row caches its owning table when it is built so its properties
 * index cells by those column objects rather than by name. New rows come from the table's NewXRow,
 * which goes through NewRowFromBuilder, and only become part of the table after AddXRow.
 */
using System;
using System.Data;

namespace EVROLIN.HG.BD
{
    /// <summary>
    /// DataSet tipado AlertaDs en su forma mas simple: tablas, columnas y filas tipadas.
    /// </summary>
    [Serializable]
    public partial class AlertaDs : DataSet
    {
        /// <summary>
        /// The fields hold the same instances that are placed in Tables, so a typed property and
        /// Tables["name"] return one shared table.
        /// </summary>
        private ALERTASUSCRIPCION_THDataTable tablaALERTASUSCRIPCION_TH;
        private ALERTASUSCRIPCIONXFECHADataTable tablaALERTASUSCRIPCIONXFECHA;
        private OcurrenciaAlertaDataTable tablaOcurrenciaAlerta;

        /// <summary>
        /// Each table is created and added in turn, so after the constructor Tables holds three
        /// entries at indexes 0, 1 and 2, in the order written below.
        /// </summary>
        public AlertaDs()
        {
            this.DataSetName = "AlertaDs";
            this.tablaALERTASUSCRIPCION_TH = new ALERTASUSCRIPCION_THDataTable();
            this.Tables.Add(this.tablaALERTASUSCRIPCION_TH);
            this.tablaALERTASUSCRIPCIONXFECHA = new ALERTASUSCRIPCIONXFECHADataTable();
            this.Tables.Add(this.tablaALERTASUSCRIPCIONXFECHA);
            this.tablaOcurrenciaAlerta = new OcurrenciaAlertaDataTable();
            this.Tables.Add(this.tablaOcurrenciaAlerta);
        }

        public ALERTASUSCRIPCION_THDataTable ALERTASUSCRIPCION_TH
        {
            // Returns the cached field rather than looking the table up in Tables, so this stays
            // the constructor's table even if Tables is changed later.
            get { return this.tablaALERTASUSCRIPCION_TH; }
        }

        public ALERTASUSCRIPCIONXFECHADataTable ALERTASUSCRIPCIONXFECHA
        {
            get { return this.tablaALERTASUSCRIPCIONXFECHA; }
        }

        public OcurrenciaAlertaDataTable OcurrenciaAlerta
        {
            get { return this.tablaOcurrenciaAlerta; }
        }

        [Serializable]
        public partial class ALERTASUSCRIPCION_THDataTable : TypedTableBase<ALERTASUSCRIPCION_THRow>
        {
            /// <summary>
            /// Keeping the column objects in fields lets rows reach a cell by DataColumn reference,
            /// without the name lookup that a string index does on every access.
            /// </summary>
            private DataColumn columnaCodConexion;
            private DataColumn columnaCodAlerta;
            private DataColumn columnaPrioridad;
            private DataColumn columnaFrecuencia;
            private DataColumn columnaUnidadTiempo;
            private DataColumn columnaFechaEjecucionAutomatica;
            private DataColumn columnaUsuario;
            private DataColumn columnaUsuarioResponsable;
            private DataColumn columnaUsuarioSupervisor;
            private DataColumn columnaEnviarCorreo;

            public ALERTASUSCRIPCION_THDataTable()
            {
                // The ten columns are added in order, giving CodConexion ordinal 0 and
                // EnviarCorreo ordinal 9. Every column keeps AllowDBNull true, so any cell may
                // hold DBNull.
                this.TableName = "ALERTASUSCRIPCION_TH";
                this.columnaCodConexion = new DataColumn("CodConexion", typeof(string));
                this.Columns.Add(this.columnaCodConexion);
                this.columnaCodAlerta = new DataColumn("CodAlerta", typeof(string));
                this.Columns.Add(this.columnaCodAlerta);
                this.columnaPrioridad = new DataColumn("Prioridad", typeof(decimal));
                this.Columns.Add(this.columnaPrioridad);
                this.columnaFrecuencia = new DataColumn("Frecuencia", typeof(decimal));
                this.Columns.Add(this.columnaFrecuencia);
                this.columnaUnidadTiempo = new DataColumn("UnidadTiempo", typeof(string));
                this.Columns.Add(this.columnaUnidadTiempo);
                this.columnaFechaEjecucionAutomatica = new DataColumn("FechaEjecucionAutomatica", typeof(DateTime));
                this.Columns.Add(this.columnaFechaEjecucionAutomatica);
                this.columnaUsuario = new DataColumn("Usuario", typeof(string));
                this.Columns.Add(this.columnaUsuario);
                this.columnaUsuarioResponsable = new DataColumn("UsuarioResponsable", typeof(string));
                this.Columns.Add(this.columnaUsuarioResponsable);
                this.columnaUsuarioSupervisor = new DataColumn("UsuarioSupervisor", typeof(string));
                this.Columns.Add(this.columnaUsuarioSupervisor);
                this.columnaEnviarCorreo = new DataColumn("EnviarCorreo", typeof(string));
                this.Columns.Add(this.columnaEnviarCorreo);
            }

            /// <summary>
            /// This constructor is used by serialization to rebuild the table from a
            /// SerializationInfo; it passes both arguments to DataTable's own deserializing
            /// constructor.
            /// </summary>
            protected ALERTASUSCRIPCION_THDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn CodConexionColumn
            {
                get { return this.columnaCodConexion; }
            }

            public DataColumn CodAlertaColumn
            {
                get { return this.columnaCodAlerta; }
            }

            public DataColumn PrioridadColumn
            {
                get { return this.columnaPrioridad; }
            }

            public DataColumn FrecuenciaColumn
            {
                get { return this.columnaFrecuencia; }
            }

            public DataColumn UnidadTiempoColumn
            {
                get { return this.columnaUnidadTiempo; }
            }

            public DataColumn FechaEjecucionAutomaticaColumn
            {
                get { return this.columnaFechaEjecucionAutomatica; }
            }

            public DataColumn UsuarioColumn
            {
                get { return this.columnaUsuario; }
            }

            public DataColumn UsuarioResponsableColumn
            {
                get { return this.columnaUsuarioResponsable; }
            }

            public DataColumn UsuarioSupervisorColumn
            {
                get { return this.columnaUsuarioSupervisor; }
            }

            public DataColumn EnviarCorreoColumn
            {
                get { return this.columnaEnviarCorreo; }
            }

            public int Count
            {
                // Reads Rows.Count directly, so rows marked Deleted but not yet accepted are
                // included in the count.
                get { return this.Rows.Count; }
            }

            public ALERTASUSCRIPCION_THRow this[int index]
            {
                // Casts the row at the given index. An index outside 0 to Count-1, such as 3 on a
                // table of three rows, throws IndexOutOfRangeException from Rows.
                get { return (ALERTASUSCRIPCION_THRow)this.Rows[index]; }
            }

            public ALERTASUSCRIPCION_THRow NewALERTASUSCRIPCION_THRow()
            {
                // Creates a detached row whose cells are all DBNull. The row is not part of Rows
                // until AddALERTASUSCRIPCION_THRow is called.
                return (ALERTASUSCRIPCION_THRow)this.NewRow();
            }

            public void AddALERTASUSCRIPCION_THRow(ALERTASUSCRIPCION_THRow row)
            {
                // Rows.Add throws ArgumentException for a row that already belongs to this table
                // or any other, so each new row can be added only once.
                this.Rows.Add(row);
            }

            protected override DataTable CreateInstance()
            {
                // DataTable calls this when it needs a new table of the same kind, as in Clone and
                // Copy, so the new table starts as this typed class rather than a plain DataTable.
                return new ALERTASUSCRIPCION_THDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                // NewRow and table loads both create rows through this override, so every row the
                // table makes is an ALERTASUSCRIPCION_THRow and the indexer's cast holds.
                return new ALERTASUSCRIPCION_THRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(ALERTASUSCRIPCION_THRow);
            }
        }

        public partial class ALERTASUSCRIPCION_THRow : DataRow
        {
            /// <summary>
            /// The owning table is cast once in the constructor; every property goes through this
            /// field to reach its column object.
            /// </summary>
            private ALERTASUSCRIPCION_THDataTable tabla;

            internal ALERTASUSCRIPCION_THRow(DataRowBuilder rb) : base(rb)
            {
                // The builder has already tied the row to its table, so Table is set by this
                // point, and the cast succeeds for rows made by this table's NewRowFromBuilder.
                this.tabla = (ALERTASUSCRIPCION_THDataTable)this.Table;
            }

            public string CodConexion
            {
                get { return (string)this[this.tabla.CodConexionColumn]; }
                set { this[this.tabla.CodConexionColumn] = value; }
            }

            public string CodAlerta
            {
                get { return (string)this[this.tabla.CodAlertaColumn]; }
                set { this[this.tabla.CodAlertaColumn] = value; }
            }

            public decimal Prioridad
            {
                // Prioridad and Frecuencia are decimal and have no null helpers, so reading either
                // while its cell is DBNull throws InvalidCastException.
                get { return (decimal)this[this.tabla.PrioridadColumn]; }
                set { this[this.tabla.PrioridadColumn] = value; }
            }

            public decimal Frecuencia
            {
                get { return (decimal)this[this.tabla.FrecuenciaColumn]; }
                set { this[this.tabla.FrecuenciaColumn] = value; }
            }

            public string UnidadTiempo
            {
                get { return (string)this[this.tabla.UnidadTiempoColumn]; }
                set { this[this.tabla.UnidadTiempoColumn] = value; }
            }

            public DateTime FechaEjecucionAutomatica
            {
                // Unboxes to DateTime, so a row that never had a date assigned throws when this
                // property is read.
                get { return (DateTime)this[this.tabla.FechaEjecucionAutomaticaColumn]; }
                set { this[this.tabla.FechaEjecucionAutomaticaColumn] = value; }
            }

            public string Usuario
            {
                get { return (string)this[this.tabla.UsuarioColumn]; }
                set { this[this.tabla.UsuarioColumn] = value; }
            }

            public string UsuarioResponsable
            {
                get { return (string)this[this.tabla.UsuarioResponsableColumn]; }
                set { this[this.tabla.UsuarioResponsableColumn] = value; }
            }

            public bool IsUsuarioResponsableNull()
            {
                // Guard to call before reading UsuarioResponsable. It returns true on a new row
                // until a value is set, and again after SetUsuarioResponsableNull.
                return this.IsNull(this.tabla.UsuarioResponsableColumn);
            }

            public void SetUsuarioResponsableNull()
            {
                // Writing DBNull directly is how the cell is cleared; afterwards
                // IsUsuarioResponsableNull returns true and the getter throws.
                this[this.tabla.UsuarioResponsableColumn] = Convert.DBNull;
            }

            public string UsuarioSupervisor
            {
                get { return (string)this[this.tabla.UsuarioSupervisorColumn]; }
                set { this[this.tabla.UsuarioSupervisorColumn] = value; }
            }

            public bool IsUsuarioSupervisorNull()
            {
                // UsuarioSupervisor follows the same pattern as UsuarioResponsable. These two are
                // the only columns in this table with null helpers.
                return this.IsNull(this.tabla.UsuarioSupervisorColumn);
            }

            public void SetUsuarioSupervisorNull()
            {
                this[this.tabla.UsuarioSupervisorColumn] = Convert.DBNull;
            }

            public string EnviarCorreo
            {
                // EnviarCorreo has no null helper, so reading it on a row where it was never
                // assigned throws InvalidCastException.
                get { return (string)this[this.tabla.EnviarCorreoColumn]; }
                set { this[this.tabla.EnviarCorreoColumn] = value; }
            }
        }

        [Serializable]
        public partial class ALERTASUSCRIPCIONXFECHADataTable : TypedTableBase<ALERTASUSCRIPCIONXFECHARow>
        {
            /// <summary>
            /// This table uses the same field-per-column layout as the first one but has seven
            /// columns; ColumnaSeleccion and CuerpoSQL appear only here.
            /// </summary>
            private DataColumn columnaCodConexion;
            private DataColumn columnaCodAlerta;
            private DataColumn columnaFrecuencia;
            private DataColumn columnaUnidadTiempo;
            private DataColumn columnaFechaEjecucionAutomatica;
            private DataColumn columnaColumnaSeleccion;
            private DataColumn columnaCuerpoSQL;

            public ALERTASUSCRIPCIONXFECHADataTable()
            {
                // CodConexion has ordinal 0 and CuerpoSQL ordinal 6. No column in this table has a
                // null helper, so any DBNull cell throws when its property is read.
                this.TableName = "ALERTASUSCRIPCIONXFECHA";
                this.columnaCodConexion = new DataColumn("CodConexion", typeof(string));
                this.Columns.Add(this.columnaCodConexion);
                this.columnaCodAlerta = new DataColumn("CodAlerta", typeof(string));
                this.Columns.Add(this.columnaCodAlerta);
                this.columnaFrecuencia = new DataColumn("Frecuencia", typeof(decimal));
                this.Columns.Add(this.columnaFrecuencia);
                this.columnaUnidadTiempo = new DataColumn("UnidadTiempo", typeof(string));
                this.Columns.Add(this.columnaUnidadTiempo);
                this.columnaFechaEjecucionAutomatica = new DataColumn("FechaEjecucionAutomatica", typeof(DateTime));
                this.Columns.Add(this.columnaFechaEjecucionAutomatica);
                this.columnaColumnaSeleccion = new DataColumn("ColumnaSeleccion", typeof(string));
                this.Columns.Add(this.columnaColumnaSeleccion);
                this.columnaCuerpoSQL = new DataColumn("CuerpoSQL", typeof(string));
                this.Columns.Add(this.columnaCuerpoSQL);
            }

            protected ALERTASUSCRIPCIONXFECHADataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn CodConexionColumn
            {
                get { return this.columnaCodConexion; }
            }

            public DataColumn CodAlertaColumn
            {
                get { return this.columnaCodAlerta; }
            }

            public DataColumn FrecuenciaColumn
            {
                get { return this.columnaFrecuencia; }
            }

            public DataColumn UnidadTiempoColumn
            {
                get { return this.columnaUnidadTiempo; }
            }

            public DataColumn FechaEjecucionAutomaticaColumn
            {
                get { return this.columnaFechaEjecucionAutomatica; }
            }

            public DataColumn ColumnaSeleccionColumn
            {
                get { return this.columnaColumnaSeleccion; }
            }

            public DataColumn CuerpoSQLColumn
            {
                get { return this.columnaCuerpoSQL; }
            }

            public int Count
            {
                // Counts every entry in Rows, including rows marked Deleted that have not been
                // accepted yet.
                get { return this.Rows.Count; }
            }

            public ALERTASUSCRIPCIONXFECHARow this[int index]
            {
                get { return (ALERTASUSCRIPCIONXFECHARow)this.Rows[index]; }
            }

            public ALERTASUSCRIPCIONXFECHARow NewALERTASUSCRIPCIONXFECHARow()
            {
                // Returns a detached ALERTASUSCRIPCIONXFECHARow with every cell DBNull; it has to
                // be passed to AddALERTASUSCRIPCIONXFECHARow before it counts as part of the
                // table.
                return (ALERTASUSCRIPCIONXFECHARow)this.NewRow();
            }

            public void AddALERTASUSCRIPCIONXFECHARow(ALERTASUSCRIPCIONXFECHARow row)
            {
                // Throws ArgumentException if the row is already in a table, so a row cannot be
                // added twice.
                this.Rows.Add(row);
            }

            protected override DataTable CreateInstance()
            {
                // Used when DataTable needs a new table of this kind, for example in Clone.
                return new ALERTASUSCRIPCIONXFECHADataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                // This override is what makes rows from NewRow and from loads
                // ALERTASUSCRIPCIONXFECHARow instances.
                return new ALERTASUSCRIPCIONXFECHARow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(ALERTASUSCRIPCIONXFECHARow);
            }
        }

        public partial class ALERTASUSCRIPCIONXFECHARow : DataRow
        {
            private ALERTASUSCRIPCIONXFECHADataTable tabla;

            internal ALERTASUSCRIPCIONXFECHARow(DataRowBuilder rb) : base(rb)
            {
                // The owning table is cached here so the properties below can index cells by its
                // column objects.
                this.tabla = (ALERTASUSCRIPCIONXFECHADataTable)this.Table;
            }

            public string CodConexion
            {
                get { return (string)this[this.tabla.CodConexionColumn]; }
                set { this[this.tabla.CodConexionColumn] = value; }
            }

            public string CodAlerta
            {
                get { return (string)this[this.tabla.CodAlertaColumn]; }
                set { this[this.tabla.CodAlertaColumn] = value; }
            }

            public decimal Frecuencia
            {
                // Unboxes to decimal; a DBNull cell throws InvalidCastException, since this row
                // class offers no null checks.
                get { return (decimal)this[this.tabla.FrecuenciaColumn]; }
                set { this[this.tabla.FrecuenciaColumn] = value; }
            }

            public string UnidadTiempo
            {
                get { return (string)this[this.tabla.UnidadTiempoColumn]; }
                set { this[this.tabla.UnidadTiempoColumn] = value; }
            }

            public DateTime FechaEjecucionAutomatica
            {
                get { return (DateTime)this[this.tabla.FechaEjecucionAutomaticaColumn]; }
                set { this[this.tabla.FechaEjecucionAutomaticaColumn] = value; }
            }

            public string ColumnaSeleccion
            {
                get { return (string)this[this.tabla.ColumnaSeleccionColumn]; }
                set { this[this.tabla.ColumnaSeleccionColumn] = value; }
            }

            public string CuerpoSQL
            {
                // Returns exactly the string that is stored; the row class neither checks its
                // content nor runs it.
                get { return (string)this[this.tabla.CuerpoSQLColumn]; }
                set { this[this.tabla.CuerpoSQLColumn] = value; }
            }
        }

        [Serializable]
        public partial class OcurrenciaAlertaDataTable : TypedTableBase<OcurrenciaAlertaRow>
        {
            /// <summary>
            /// This table has four string columns and, like the others, stores each column object
            /// in a field for the row accessors.
            /// </summary>
            private DataColumn columnaCodAlerta;
            private DataColumn columnaMensaje;
            private DataColumn columnaUsuario;
            private DataColumn columnaEmail;

            public OcurrenciaAlertaDataTable()
            {
                // CodAlerta has ordinal 0 and Email ordinal 3; all four columns are strings that
                // allow DBNull.
                this.TableName = "OcurrenciaAlerta";
                this.columnaCodAlerta = new DataColumn("CodAlerta", typeof(string));
                this.Columns.Add(this.columnaCodAlerta);
                this.columnaMensaje = new DataColumn("Mensaje", typeof(string));
                this.Columns.Add(this.columnaMensaje);
                this.columnaUsuario = new DataColumn("Usuario", typeof(string));
                this.Columns.Add(this.columnaUsuario);
                this.columnaEmail = new DataColumn("Email", typeof(string));
                this.Columns.Add(this.columnaEmail);
            }

            protected OcurrenciaAlertaDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn CodAlertaColumn
            {
                get { return this.columnaCodAlerta; }
            }

            public DataColumn MensajeColumn
            {
                get { return this.columnaMensaje; }
            }

            public DataColumn UsuarioColumn
            {
                get { return this.columnaUsuario; }
            }

            public DataColumn EmailColumn
            {
                get { return this.columnaEmail; }
            }

            public int Count
            {
                get { return this.Rows.Count; }
            }

            public OcurrenciaAlertaRow this[int index]
            {
                // Casts the row at index; an index outside 0 to Count-1 throws
                // IndexOutOfRangeException.
                get { return (OcurrenciaAlertaRow)this.Rows[index]; }
            }

            public OcurrenciaAlertaRow NewOcurrenciaAlertaRow()
            {
                // The new row is detached and all of its cells are DBNull until they are set and
                // the row is added with AddOcurrenciaAlertaRow.
                return (OcurrenciaAlertaRow)this.NewRow();
            }

            public void AddOcurrenciaAlertaRow(OcurrenciaAlertaRow row)
            {
                // A row that already belongs to a table makes Rows.Add throw ArgumentException.
                this.Rows.Add(row);
            }

            protected override DataTable CreateInstance()
            {
                return new OcurrenciaAlertaDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                // Every row this table creates comes from this override, which is what lets the
                // indexer's cast to OcurrenciaAlertaRow succeed.
                return new OcurrenciaAlertaRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(OcurrenciaAlertaRow);
            }
        }

        public partial class OcurrenciaAlertaRow : DataRow
        {
            private OcurrenciaAlertaDataTable tabla;

            internal OcurrenciaAlertaRow(DataRowBuilder rb) : base(rb)
            {
                // The table is cast once and kept for the four properties, which reach their cells
                // through its column objects.
                this.tabla = (OcurrenciaAlertaDataTable)this.Table;
            }

            public string CodAlerta
            {
                get { return (string)this[this.tabla.CodAlertaColumn]; }
                set { this[this.tabla.CodAlertaColumn] = value; }
            }

            public string Mensaje
            {
                get { return (string)this[this.tabla.MensajeColumn]; }
                set { this[this.tabla.MensajeColumn] = value; }
            }

            public string Usuario
            {
                get { return (string)this[this.tabla.UsuarioColumn]; }
                set { this[this.tabla.UsuarioColumn] = value; }
            }

            public string Email
            {
                // Email has no null helper, so reading it while the cell is DBNull throws
                // InvalidCastException; the same holds for CodAlerta, Mensaje and Usuario.
                get { return (string)this[this.tabla.EmailColumn]; }
                set { this[this.tabla.EmailColumn] = value; }
            }
        }
    }
}
