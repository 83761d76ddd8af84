/*
 * Defines a DataSet with one typed table, CursoCapacitacion_TBS, of twenty-two columns: several
 * string fields, many decimal codes and amounts, and two DateTime values. The constructor adds the
 * table, and the table declares the columns. It also makes every row it builds a
 * CursoCapacitacion_TBSRow, which maps each column to a typed property by name. Only
 * CalificacionCurso and Obs get a DBNull check.
 */
using System;
using System.Data;

namespace EvbeLio.BS.BD
{
    /// <summary>
    /// DataSet tipado de CursoCapacitacionBD, en su forma más simple: las tablas que se cargan por nombre;
    /// las tipadas llevan las columnas y filas que leen CursoCapacitacionUC.
    /// </summary>
    public class CursoCapacitacionDs : DataSet
    {
        public CursoCapacitacionDs()
        {
            DataSetName = "CursoCapacitacionDs";
            Tables.Add(new CursoCapacitacion_TBSDataTable());
        }

        public class CursoCapacitacion_TBSDataTable : TypedTableBase<CursoCapacitacion_TBSRow>
        {
            public CursoCapacitacion_TBSDataTable() : base()
            {
                // Columns are added in alphabetical order, which fixes their ordinals. Property
                // access goes by name, so only ordinal access such as ItemArray depends on this
                // order.
                TableName = "CursoCapacitacion_TBS";
                // Acredita, ActualizaHojaVida and Publicar are string columns, not bool, so their
                // values are held as text.
                Columns.Add("Acredita", typeof(string));
                Columns.Add("ActualizaHojaVida", typeof(string));
                Columns.Add("CalificacionCurso", typeof(decimal));
                Columns.Add("CodAreaConocimiento", typeof(decimal));
                Columns.Add("CodCiudad", typeof(decimal));
                Columns.Add("CodCursoTipo", typeof(decimal));
                Columns.Add("CodEmpleadoResponsable", typeof(decimal));
                Columns.Add("CodEstado", typeof(decimal));
                Columns.Add("CodInstitucion", typeof(decimal));
                Columns.Add("CodMedidaTiempo", typeof(decimal));
                Columns.Add("CodModalidadAcademica", typeof(decimal));
                // CostoIndividual and CostoTotal are separate stored columns. Nothing here derives
                // the total from the individual cost or from Cupo.
                Columns.Add("CostoIndividual", typeof(decimal));
                Columns.Add("CostoTotal", typeof(decimal));
                Columns.Add("Cupo", typeof(decimal));
                Columns.Add("CursoCapacitacion", typeof(string));
                // FechaHoraFin is added before FechaHoraIni, so the end time comes before the
                // start time in column order.
                Columns.Add("FechaHoraFin", typeof(DateTime));
                Columns.Add("FechaHoraIni", typeof(DateTime));
                Columns.Add("Intensidad", typeof(decimal));
                Columns.Add("Lugar", typeof(string));
                Columns.Add("Nivel", typeof(decimal));
                Columns.Add("Obs", typeof(string));
                Columns.Add("Publicar", typeof(string));
            }

            protected override Type GetRowType()
            {
                return typeof(CursoCapacitacion_TBSRow);
            }

            /// <summary>
            /// Returning CursoCapacitacion_TBSRow makes rows from NewRow or from a load castable to
            /// the typed row.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new CursoCapacitacion_TBSRow(builder);
            }
        }

        public class CursoCapacitacion_TBSRow : DataRow
        {
            internal CursoCapacitacion_TBSRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string Acredita
            {
                get { return (string)this["Acredita"]; }
                set { this["Acredita"] = value; }
            }

            public string ActualizaHojaVida
            {
                get { return (string)this["ActualizaHojaVida"]; }
                set { this["ActualizaHojaVida"] = value; }
            }

            /// <summary>
            /// The getter unboxes to decimal and throws on DBNull. Call IsCalificacionCursoNull
            /// first to detect a row with no value in this column.
            /// </summary>
            public decimal CalificacionCurso
            {
                get { return (decimal)this["CalificacionCurso"]; }
                set { this["CalificacionCurso"] = value; }
            }

            /// <summary>
            /// The code, cost, seat, intensity and level getters below have no null check. Each one
            /// assumes its column was filled when the row was loaded or created.
            /// </summary>
            public decimal CodAreaConocimiento
            {
                get { return (decimal)this["CodAreaConocimiento"]; }
                set { this["CodAreaConocimiento"] = value; }
            }

            public decimal CodCiudad
            {
                get { return (decimal)this["CodCiudad"]; }
                set { this["CodCiudad"] = value; }
            }

            public decimal CodCursoTipo
            {
                get { return (decimal)this["CodCursoTipo"]; }
                set { this["CodCursoTipo"] = value; }
            }

            public decimal CodEmpleadoResponsable
            {
                get { return (decimal)this["CodEmpleadoResponsable"]; }
                set { this["CodEmpleadoResponsable"] = value; }
            }

            public decimal CodEstado
            {
                get { return (decimal)this["CodEstado"]; }
                set { this["CodEstado"] = value; }
            }

            public decimal CodInstitucion
            {
                get { return (decimal)this["CodInstitucion"]; }
                set { this["CodInstitucion"] = value; }
            }

            public decimal CodMedidaTiempo
            {
                get { return (decimal)this["CodMedidaTiempo"]; }
                set { this["CodMedidaTiempo"] = value; }
            }

            public decimal CodModalidadAcademica
            {
                get { return (decimal)this["CodModalidadAcademica"]; }
                set { this["CodModalidadAcademica"] = value; }
            }

            public decimal CostoIndividual
            {
                get { return (decimal)this["CostoIndividual"]; }
                set { this["CostoIndividual"] = value; }
            }

            public decimal CostoTotal
            {
                get { return (decimal)this["CostoTotal"]; }
                set { this["CostoTotal"] = value; }
            }

            public decimal Cupo
            {
                get { return (decimal)this["Cupo"]; }
                set { this["Cupo"] = value; }
            }

            public string CursoCapacitacion
            {
                get { return (string)this["CursoCapacitacion"]; }
                set { this["CursoCapacitacion"] = value; }
            }

            /// <summary>
            /// DateTime getters throw on DBNull just as the decimal ones do, and neither
            /// FechaHoraFin nor FechaHoraIni has a null check.
            /// </summary>
            public DateTime FechaHoraFin
            {
                get { return (DateTime)this["FechaHoraFin"]; }
                set { this["FechaHoraFin"] = value; }
            }

            public DateTime FechaHoraIni
            {
                get { return (DateTime)this["FechaHoraIni"]; }
                set { this["FechaHoraIni"] = value; }
            }

            public decimal Intensidad
            {
                get { return (decimal)this["Intensidad"]; }
                set { this["Intensidad"] = value; }
            }

            public string Lugar
            {
                get { return (string)this["Lugar"]; }
                set { this["Lugar"] = value; }
            }

            public decimal Nivel
            {
                get { return (decimal)this["Nivel"]; }
                set { this["Nivel"] = value; }
            }

            /// <summary>
            /// Obs is a string column, but the string cast still fails on DBNull, so call IsObsNull
            /// before reading it.
            /// </summary>
            public string Obs
            {
                get { return (string)this["Obs"]; }
                set { this["Obs"] = value; }
            }

            public string Publicar
            {
                get { return (string)this["Publicar"]; }
                set { this["Publicar"] = value; }
            }

            /// <summary>
            /// Both checks call DataRow.IsNull by column name and return true only for DBNull, not
            /// for an empty string or zero.
            /// </summary>
            public bool IsCalificacionCursoNull()
            {
                return IsNull("CalificacionCurso");
            }

            public bool IsObsNull()
            {
                return IsNull("Obs");
            }
        }
    }
}
