using System;
using System.Data;

namespace EvbeLio.ED.BD
{
    /// <summary>
    /// DataSet tipado EvaluacionEmpleado2Ds de EvaluacionEmpleado2BD, en su forma mas simple: tablas, columnas y filas tipadas;
    /// Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    [Serializable]
    public partial class EvaluacionEmpleado2Ds : DataSet
    {
        private EvaluacionEmpleado2_TEDDataTable tablaEvaluacionEmpleado2_TED;

        public EvaluacionEmpleado2Ds()
        {
            this.DataSetName = "EvaluacionEmpleado2Ds";
            this.tablaEvaluacionEmpleado2_TED = new EvaluacionEmpleado2_TEDDataTable();
            this.Tables.Add(this.tablaEvaluacionEmpleado2_TED);
        }

        public EvaluacionEmpleado2_TEDDataTable EvaluacionEmpleado2_TED
        {
            get { return this.tablaEvaluacionEmpleado2_TED; }
        }

        [Serializable]
        public partial class EvaluacionEmpleado2_TEDDataTable : TypedTableBase<EvaluacionEmpleado2_TEDRow>
        {
            private DataColumn columnaCodEvaluacion;
            private DataColumn columnaCodEmpleado;
            private DataColumn columnaSecuencia;
            private DataColumn columnaVinculacionDet;
            private DataColumn columnaNumVinculacion;
            private DataColumn columnaCodEmpleadoJefeInmediato;
            private DataColumn columnaCodEmpleadoEvaluador;
            private DataColumn columnaFechaIni;
            private DataColumn columnaFechaFin;
            private DataColumn columnaEstado;
            private DataColumn columnaCodCargoEmpresaEval;
            private DataColumn columnaFechaNotiResultados;

            public EvaluacionEmpleado2_TEDDataTable()
            {
                this.TableName = "EvaluacionEmpleado2_TED";
                this.columnaCodEvaluacion = new DataColumn("CodEvaluacion", typeof(decimal));
                this.Columns.Add(this.columnaCodEvaluacion);
                this.columnaCodEmpleado = new DataColumn("CodEmpleado", typeof(decimal));
                this.Columns.Add(this.columnaCodEmpleado);
                this.columnaSecuencia = new DataColumn("Secuencia", typeof(decimal));
                this.Columns.Add(this.columnaSecuencia);
                this.columnaVinculacionDet = new DataColumn("VinculacionDet", typeof(decimal));
                this.Columns.Add(this.columnaVinculacionDet);
                this.columnaNumVinculacion = new DataColumn("NumVinculacion", typeof(decimal));
                this.Columns.Add(this.columnaNumVinculacion);
                this.columnaCodEmpleadoJefeInmediato = new DataColumn("CodEmpleadoJefeInmediato", typeof(decimal));
                this.Columns.Add(this.columnaCodEmpleadoJefeInmediato);
                this.columnaCodEmpleadoEvaluador = new DataColumn("CodEmpleadoEvaluador", typeof(decimal));
                this.Columns.Add(this.columnaCodEmpleadoEvaluador);
                this.columnaFechaIni = new DataColumn("FechaIni", typeof(DateTime));
                this.Columns.Add(this.columnaFechaIni);
                this.columnaFechaFin = new DataColumn("FechaFin", typeof(DateTime));
                this.Columns.Add(this.columnaFechaFin);
                this.columnaEstado = new DataColumn("Estado", typeof(string));
                this.Columns.Add(this.columnaEstado);
                this.columnaCodCargoEmpresaEval = new DataColumn("CodCargoEmpresaEval", typeof(string));
                this.Columns.Add(this.columnaCodCargoEmpresaEval);
                this.columnaFechaNotiResultados = new DataColumn("FechaNotiResultados", typeof(DateTime));
                this.Columns.Add(this.columnaFechaNotiResultados);
            }

            protected EvaluacionEmpleado2_TEDDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn CodEvaluacionColumn
            {
                get { return this.columnaCodEvaluacion; }
            }

            public DataColumn CodEmpleadoColumn
            {
                get { return this.columnaCodEmpleado; }
            }

            public DataColumn SecuenciaColumn
            {
                get { return this.columnaSecuencia; }
            }

            public DataColumn VinculacionDetColumn
            {
                get { return this.columnaVinculacionDet; }
            }

            public DataColumn NumVinculacionColumn
            {
                get { return this.columnaNumVinculacion; }
            }

            public DataColumn CodEmpleadoJefeInmediatoColumn
            {
                get { return this.columnaCodEmpleadoJefeInmediato; }
            }

            public DataColumn CodEmpleadoEvaluadorColumn
            {
                get { return this.columnaCodEmpleadoEvaluador; }
            }

            public DataColumn FechaIniColumn
            {
                get { return this.columnaFechaIni; }
            }

            public DataColumn FechaFinColumn
            {
                get { return this.columnaFechaFin; }
            }

            public DataColumn EstadoColumn
            {
                get { return this.columnaEstado; }
            }

            public DataColumn CodCargoEmpresaEvalColumn
            {
                get { return this.columnaCodCargoEmpresaEval; }
            }

            public DataColumn FechaNotiResultadosColumn
            {
                get { return this.columnaFechaNotiResultados; }
            }

            public int Count
            {
                get { return this.Rows.Count; }
            }

            public EvaluacionEmpleado2_TEDRow this[int index]
            {
                get { return (EvaluacionEmpleado2_TEDRow)this.Rows[index]; }
            }

            public EvaluacionEmpleado2_TEDRow NewEvaluacionEmpleado2_TEDRow()
            {
                return (EvaluacionEmpleado2_TEDRow)this.NewRow();
            }

            public void AddEvaluacionEmpleado2_TEDRow(EvaluacionEmpleado2_TEDRow row)
            {
                this.Rows.Add(row);
            }

            protected override DataTable CreateInstance()
            {
                return new EvaluacionEmpleado2_TEDDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new EvaluacionEmpleado2_TEDRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(EvaluacionEmpleado2_TEDRow);
            }
        }

        public partial class EvaluacionEmpleado2_TEDRow : DataRow
        {
            private EvaluacionEmpleado2_TEDDataTable tabla;

            internal EvaluacionEmpleado2_TEDRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (EvaluacionEmpleado2_TEDDataTable)this.Table;
            }

            public decimal CodEvaluacion
            {
                get { return (decimal)this[this.tabla.CodEvaluacionColumn]; }
                set { this[this.tabla.CodEvaluacionColumn] = value; }
            }

            public decimal CodEmpleado
            {
                get { return (decimal)this[this.tabla.CodEmpleadoColumn]; }
                set { this[this.tabla.CodEmpleadoColumn] = value; }
            }

            public decimal Secuencia
            {
                get { return (decimal)this[this.tabla.SecuenciaColumn]; }
                set { this[this.tabla.SecuenciaColumn] = value; }
            }

            public decimal VinculacionDet
            {
                get { return (decimal)this[this.tabla.VinculacionDetColumn]; }
                set { this[this.tabla.VinculacionDetColumn] = value; }
            }

            public decimal NumVinculacion
            {
                get { return (decimal)this[this.tabla.NumVinculacionColumn]; }
                set { this[this.tabla.NumVinculacionColumn] = value; }
            }

            public decimal CodEmpleadoJefeInmediato
            {
                get { return (decimal)this[this.tabla.CodEmpleadoJefeInmediatoColumn]; }
                set { this[this.tabla.CodEmpleadoJefeInmediatoColumn] = value; }
            }

            public decimal CodEmpleadoEvaluador
            {
                get { return (decimal)this[this.tabla.CodEmpleadoEvaluadorColumn]; }
                set { this[this.tabla.CodEmpleadoEvaluadorColumn] = value; }
            }

            public DateTime FechaIni
            {
                get { return (DateTime)this[this.tabla.FechaIniColumn]; }
                set { this[this.tabla.FechaIniColumn] = value; }
            }

            public DateTime FechaFin
            {
                get { return (DateTime)this[this.tabla.FechaFinColumn]; }
                set { this[this.tabla.FechaFinColumn] = value; }
            }

            public string Estado
            {
                get { return (string)this[this.tabla.EstadoColumn]; }
                set { this[this.tabla.EstadoColumn] = value; }
            }

            public string CodCargoEmpresaEval
            {
                get { return (string)this[this.tabla.CodCargoEmpresaEvalColumn]; }
                set { this[this.tabla.CodCargoEmpresaEvalColumn] = value; }
            }

            public DateTime FechaNotiResultados
            {
                get { return (DateTime)this[this.tabla.FechaNotiResultadosColumn]; }
                set { this[this.tabla.FechaNotiResultadosColumn] = value; }
            }

            public bool IsCodEmpleadoEvaluadorNull()
            {
                return this.IsNull(this.tabla.CodEmpleadoEvaluadorColumn);
            }

            public void SetCodEmpleadoEvaluadorNull()
            {
                this[this.tabla.CodEmpleadoEvaluadorColumn] = Convert.DBNull;
            }

            public bool IsFechaNotiResultadosNull()
            {
                return this.IsNull(this.tabla.FechaNotiResultadosColumn);
            }

            public void SetFechaNotiResultadosNull()
            {
                this[this.tabla.FechaNotiResultadosColumn] = Convert.DBNull;
            }

        }
    }
}
