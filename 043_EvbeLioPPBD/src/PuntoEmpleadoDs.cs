using System;
using System.Data;

namespace EvbeLio.PP.BD
{
    /// <summary>
    /// DataSet tipado PuntoEmpleadoDs en su forma mas simple: tablas, columnas y filas tipadas (tabla que PuntoEmpleadoBD carga y lee).
    /// </summary>
    [Serializable]
    public partial class PuntoEmpleadoDs : DataSet
    {
        private PuntoEmpleado_TPPDataTable tablaPuntoEmpleado_TPP;

        public PuntoEmpleadoDs()
        {
            this.DataSetName = "PuntoEmpleadoDs";
            this.tablaPuntoEmpleado_TPP = new PuntoEmpleado_TPPDataTable();
            this.Tables.Add(this.tablaPuntoEmpleado_TPP);
        }

        public PuntoEmpleado_TPPDataTable PuntoEmpleado_TPP
        {
            get { return this.tablaPuntoEmpleado_TPP; }
        }

        [Serializable]
        public partial class PuntoEmpleado_TPPDataTable : TypedTableBase<PuntoEmpleado_TPPRow>
        {
            private DataColumn columnaCodEmpleado;
            private DataColumn columnaCodSubCategoriaPunto;
            private DataColumn columnaFechaAsignacion;
            private DataColumn columnaFechaAplicacion;
            private DataColumn columnaPuntos;
            private DataColumn columnaDescripcion;
            private DataColumn columnaPendiente;
            private DataColumn columnaFechaActoAdministrativo;
            private DataColumn columnaNumActoAdministrativo;
            private DataColumn columnaCodConcepto;
            private DataColumn columnaTipoPunto;
            private DataColumn columnaPuntosTotales;
            private DataColumn columnaCodActoAdministrativo;

            public PuntoEmpleado_TPPDataTable()
            {
                this.TableName = "PuntoEmpleado_TPP";
                this.columnaCodEmpleado = new DataColumn("CodEmpleado", typeof(decimal));
                this.Columns.Add(this.columnaCodEmpleado);
                this.columnaCodSubCategoriaPunto = new DataColumn("CodSubCategoriaPunto", typeof(decimal));
                this.Columns.Add(this.columnaCodSubCategoriaPunto);
                this.columnaFechaAsignacion = new DataColumn("FechaAsignacion", typeof(DateTime));
                this.Columns.Add(this.columnaFechaAsignacion);
                this.columnaFechaAplicacion = new DataColumn("FechaAplicacion", typeof(DateTime));
                this.Columns.Add(this.columnaFechaAplicacion);
                this.columnaPuntos = new DataColumn("Puntos", typeof(decimal));
                this.Columns.Add(this.columnaPuntos);
                this.columnaDescripcion = new DataColumn("Descripcion", typeof(string));
                this.Columns.Add(this.columnaDescripcion);
                this.columnaPendiente = new DataColumn("Pendiente", typeof(string));
                this.Columns.Add(this.columnaPendiente);
                this.columnaFechaActoAdministrativo = new DataColumn("FechaActoAdministrativo", typeof(DateTime));
                this.Columns.Add(this.columnaFechaActoAdministrativo);
                this.columnaNumActoAdministrativo = new DataColumn("NumActoAdministrativo", typeof(string));
                this.Columns.Add(this.columnaNumActoAdministrativo);
                this.columnaCodConcepto = new DataColumn("CodConcepto", typeof(string));
                this.Columns.Add(this.columnaCodConcepto);
                this.columnaTipoPunto = new DataColumn("TipoPunto", typeof(string));
                this.Columns.Add(this.columnaTipoPunto);
                this.columnaPuntosTotales = new DataColumn("PuntosTotales", typeof(decimal));
                this.Columns.Add(this.columnaPuntosTotales);
                this.columnaCodActoAdministrativo = new DataColumn("CodActoAdministrativo", typeof(string));
                this.Columns.Add(this.columnaCodActoAdministrativo);
            }

            protected PuntoEmpleado_TPPDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn CodEmpleadoColumn
            {
                get { return this.columnaCodEmpleado; }
            }

            public DataColumn CodSubCategoriaPuntoColumn
            {
                get { return this.columnaCodSubCategoriaPunto; }
            }

            public DataColumn FechaAsignacionColumn
            {
                get { return this.columnaFechaAsignacion; }
            }

            public DataColumn FechaAplicacionColumn
            {
                get { return this.columnaFechaAplicacion; }
            }

            public DataColumn PuntosColumn
            {
                get { return this.columnaPuntos; }
            }

            public DataColumn DescripcionColumn
            {
                get { return this.columnaDescripcion; }
            }

            public DataColumn PendienteColumn
            {
                get { return this.columnaPendiente; }
            }

            public DataColumn FechaActoAdministrativoColumn
            {
                get { return this.columnaFechaActoAdministrativo; }
            }

            public DataColumn NumActoAdministrativoColumn
            {
                get { return this.columnaNumActoAdministrativo; }
            }

            public DataColumn CodConceptoColumn
            {
                get { return this.columnaCodConcepto; }
            }

            public DataColumn TipoPuntoColumn
            {
                get { return this.columnaTipoPunto; }
            }

            public DataColumn PuntosTotalesColumn
            {
                get { return this.columnaPuntosTotales; }
            }

            public DataColumn CodActoAdministrativoColumn
            {
                get { return this.columnaCodActoAdministrativo; }
            }

            public int Count
            {
                get { return this.Rows.Count; }
            }

            public PuntoEmpleado_TPPRow this[int index]
            {
                get { return (PuntoEmpleado_TPPRow)this.Rows[index]; }
            }

            public PuntoEmpleado_TPPRow NewPuntoEmpleado_TPPRow()
            {
                return (PuntoEmpleado_TPPRow)this.NewRow();
            }

            public void AddPuntoEmpleado_TPPRow(PuntoEmpleado_TPPRow row)
            {
                this.Rows.Add(row);
            }

            protected override DataTable CreateInstance()
            {
                return new PuntoEmpleado_TPPDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new PuntoEmpleado_TPPRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(PuntoEmpleado_TPPRow);
            }
        }

        public partial class PuntoEmpleado_TPPRow : DataRow
        {
            private PuntoEmpleado_TPPDataTable tabla;

            internal PuntoEmpleado_TPPRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (PuntoEmpleado_TPPDataTable)this.Table;
            }

            public decimal CodEmpleado
            {
                get { return (decimal)this[this.tabla.CodEmpleadoColumn]; }
                set { this[this.tabla.CodEmpleadoColumn] = value; }
            }

            public decimal CodSubCategoriaPunto
            {
                get { return (decimal)this[this.tabla.CodSubCategoriaPuntoColumn]; }
                set { this[this.tabla.CodSubCategoriaPuntoColumn] = value; }
            }

            public DateTime FechaAsignacion
            {
                get { return (DateTime)this[this.tabla.FechaAsignacionColumn]; }
                set { this[this.tabla.FechaAsignacionColumn] = value; }
            }

            public DateTime FechaAplicacion
            {
                get { return (DateTime)this[this.tabla.FechaAplicacionColumn]; }
                set { this[this.tabla.FechaAplicacionColumn] = value; }
            }

            public decimal Puntos
            {
                get { return (decimal)this[this.tabla.PuntosColumn]; }
                set { this[this.tabla.PuntosColumn] = value; }
            }

            public string Descripcion
            {
                get { return (string)this[this.tabla.DescripcionColumn]; }
                set { this[this.tabla.DescripcionColumn] = value; }
            }

            public string Pendiente
            {
                get { return (string)this[this.tabla.PendienteColumn]; }
                set { this[this.tabla.PendienteColumn] = value; }
            }

            public DateTime FechaActoAdministrativo
            {
                get { return (DateTime)this[this.tabla.FechaActoAdministrativoColumn]; }
                set { this[this.tabla.FechaActoAdministrativoColumn] = value; }
            }

            public string NumActoAdministrativo
            {
                get { return (string)this[this.tabla.NumActoAdministrativoColumn]; }
                set { this[this.tabla.NumActoAdministrativoColumn] = value; }
            }

            public string CodConcepto
            {
                get { return (string)this[this.tabla.CodConceptoColumn]; }
                set { this[this.tabla.CodConceptoColumn] = value; }
            }

            public string TipoPunto
            {
                get { return (string)this[this.tabla.TipoPuntoColumn]; }
                set { this[this.tabla.TipoPuntoColumn] = value; }
            }

            public decimal PuntosTotales
            {
                get { return (decimal)this[this.tabla.PuntosTotalesColumn]; }
                set { this[this.tabla.PuntosTotalesColumn] = value; }
            }

            public string CodActoAdministrativo
            {
                get { return (string)this[this.tabla.CodActoAdministrativoColumn]; }
                set { this[this.tabla.CodActoAdministrativoColumn] = value; }
            }

            public bool IsCodActoAdministrativoNull()
            {
                return this.IsNull(this.tabla.CodActoAdministrativoColumn);
            }

            public bool IsCodConceptoNull()
            {
                return this.IsNull(this.tabla.CodConceptoColumn);
            }

            public bool IsDescripcionNull()
            {
                return this.IsNull(this.tabla.DescripcionColumn);
            }

            public bool IsFechaActoAdministrativoNull()
            {
                return this.IsNull(this.tabla.FechaActoAdministrativoColumn);
            }

            public bool IsFechaAplicacionNull()
            {
                return this.IsNull(this.tabla.FechaAplicacionColumn);
            }

            public bool IsNumActoAdministrativoNull()
            {
                return this.IsNull(this.tabla.NumActoAdministrativoColumn);
            }

            public bool IsPuntosNull()
            {
                return this.IsNull(this.tabla.PuntosColumn);
            }

            public bool IsPuntosTotalesNull()
            {
                return this.IsNull(this.tabla.PuntosTotalesColumn);
            }

            public bool IsTipoPuntoNull()
            {
                return this.IsNull(this.tabla.TipoPuntoColumn);
            }
        }
    }
}
