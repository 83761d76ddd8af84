/*
 * Manages incapacity novelties for a vinculacion. Insertar, Actualizar and Borrar check the
 * request against the vinculacion, the concept and any existing incapacities, then write the
 * NovIncapacidad_TCL row through NovIncapacidadBD. They also keep a set of occasional novelties in
 * step with that row. FraccionarNovedad produces those novelties by splitting the day count into
 * dated fractions, tagging each fraction with origin type 4 and the incapacity's Secuencia, so
 * later updates and deletes can remove them by that origin. SeEncuentraNovedadesCruzadas, called
 * on insert, blocks incapacities that meet a restricting plant novelty, or that fall before the
 * latest vacation date when configuration 1104 is "S".
 */
using System;
using EvbeLio.CL.BD;
using EvbeLio.CL.Modelo;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.BD;

namespace EvbeLio.CL.Proceso
{
    public class NovIncapacidadPrc:BasePrc
    {
        #region Atributos

        /// <summary>
        /// Data access for the incapacity rows. Actualizar and Borrar read the selected row back
        /// from its DataSource.
        /// </summary>
        private NovIncapacidadBD bdNovIncapacidad;

        #endregion Atributos

        #region constructor
        public NovIncapacidadPrc(Motor MotorBD)
            : base(MotorBD)
        {
            this.bdNovIncapacidad = new NovIncapacidadBD(MotorBD);
            
        }
        #endregion Constructor

        #region IDisposable Members

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.bdNovIncapacidad.Dispose();
            }

            this.bdNovIncapacidad = null;
            // Call base class implementation.
            base.Dispose(disposing);
        }
        #endregion IDisposable Members

        /// <summary>
        /// A bit mask tested only in SeEncuentraNovedadesCruzadas. The other methods declare a
        /// local constant of 4 with the same name, which hides this one inside them.
        /// </summary>
        private const int T_REF_NOVTIPO = 2;
        /// <summary>
        /// Rebuilds the occasional novelties that come from one incapacity. Valor is truncated to
        /// int before splitting, so 2.9 days is split as 2.
        /// </summary>
        private void FraccionarNovedad(decimal NumVinculacion, string CodConcepto, DateTime FechaLiq, DateTime FechaIni, decimal Valor, decimal DetOrigen, string Estado)
        {
            const int T_REF_NOVTIPO = 4;
            using(NovOcasionalPrc NovOcasionalPrc=new NovOcasionalPrc (Motor))
            using (UtilCLBD UtilCL = new UtilCLBD(Motor))
            {
                const string UsoOrigen = "VN";
                const string CodActoAdmin = "ND";
                Object Valor1 = System.DBNull.Value;
                Object Valor2 = System.DBNull.Value;
                Object Valor3 = System.DBNull.Value;
                Object Valor4 = System.DBNull.Value;
                // One row per fraction, each with its own start date and value. If the split
                // returns no rows, the existing novelties for this origin are left untouched.
                UtilCLDs.FraccionFechaDataTable TD = UtilCL.FraccionarPorCantidad(NumVinculacion, FechaLiq, (int)Valor);
                if (TD.Rows.Count > 0)
                {
                    // Earlier fractions from the same origin are deleted first, so calling this
                    // again after an update replaces them rather than adding duplicates. The
                    // deletion is scoped by concept, type 4 and DetOrigen.
                    NovOcasionalPrc.BorrarNovedadesOrigen(NumVinculacion, CodConcepto, T_REF_NOVTIPO, DetOrigen);
                    foreach (UtilCLDs.FraccionFechaRow Row in TD.Rows)
                        NovOcasionalPrc.Insertar(NumVinculacion, CodConcepto, UsoOrigen, Row.FechaIni, FechaIni, Estado, Row.Valor, T_REF_NOVTIPO, DetOrigen, Valor1, Valor2, Valor3, Valor4, CodActoAdmin, System.DBNull.Value, System.DBNull.Value, "", "", "", null, null);
                }
            }
        }

        /// <summary>
        /// Validations run in a fixed order and all must pass before the sequence is taken, so a
        /// rejected request never consumes a sequence number.
        /// </summary>
        public void Insertar(decimal NumVinculacion, string CodConcepto, DateTime FechaIni, string CodDiagnosticoTipo, decimal NumeroDias, string Estado, object CodActoAdministrativo, object ActoAdministrativoFecha, object ActoAdministrativoNumero, DateTime FechaLiquidacion)
        {
            if (NumeroDias <= 0)
                throw new ApplicationException("Numero de dias debe ser mayor a cero");
            decimal Secuencia;
            using (UtilCLBD urilDB = new UtilCLBD(Motor))
            {
                if (!urilDB.VinculacionActiva(NumVinculacion))
                    throw new ApplicationException("Vinculacion esta inactivo o no existe");
                // An empty string from the start date of the frequency means the vinculacion has
                // no detail rows. This check must come before the DateTime cast on the next line.
                if (urilDB.FechaInicioFrecuencia(NumVinculacion).ToString() == "")
                    throw  new ApplicationException("La vinculacion seleccionada no contiene detalles asociados");
                if ((DateTime)urilDB.FechaInicioFrecuencia(NumVinculacion) > FechaLiquidacion)
                    throw new ApplicationException("Fecha de liquidacion debe ser mayor o igual a fecha inicio frecuencia");
            }
            if (this.bdNovIncapacidad.ValidaExisteIncapacidad(NumVinculacion, FechaIni, FechaLiquidacion, NumeroDias))
                throw new ApplicationException("Ya existe una incapacidad en curso");
            if (this.bdNovIncapacidad.ValidaConceptoNovIncapacidad(CodConcepto) == "")
                throw new ApplicationException("CodConcepto no esta, no es novedad o no es NoMonetario");
            // Throws when the period meets a restricting plant novelty or a vacation period.
            SeEncuentraNovedadesCruzadas(NumVinculacion, FechaLiquidacion, NumeroDias);

            // The next Secuencia is numbered per NumVinculacion. It also becomes DetOrigen for the
            // fractions, which links them to this incapacity.
            Secuencia = Motor.SecuenciaCodigo("NovIncapacidad_TCL", "NumVinculacion", "Secuencia", NumVinculacion);
            bdNovIncapacidad.Insertar(NumVinculacion, Secuencia, CodConcepto, FechaIni, CodDiagnosticoTipo, NumeroDias, Estado, CodActoAdministrativo, ActoAdministrativoFecha, ActoAdministrativoNumero, FechaLiquidacion);
            // Fractions are generated with state "R" regardless of the incapacity's own Estado.
            FraccionarNovedad(NumVinculacion, CodConcepto, FechaLiquidacion, FechaIni, NumeroDias, Secuencia,"R");
        }

        /// <summary>
        /// Works like Insertar but on an existing row. This path does not call
        /// SeEncuentraNovedadesCruzadas and uses the duplicate check that excludes the row's own
        /// Secuencia.
        /// </summary>
        public void Actualizar(decimal NumVinculacion, decimal Secuencia, string CodConcepto, DateTime FechaIni, string CodDiagnosticoTipo, decimal NumeroDias, string Estado, object CodActoAdministrativo, object ActoAdministrativoFecha, object ActoAdministrativoNumero, DateTime FechaLiquidacion)
        {
            if (NumeroDias <= 0)
                throw new ApplicationException("Numero de dias debe ser mayor a cero");
            bdNovIncapacidad.Seleccionar(NumVinculacion, Secuencia);
            NovIncapacidadDs.NovIncapacidad_TCLDataTable dt = (NovIncapacidadDs.NovIncapacidad_TCLDataTable)bdNovIncapacidad.DataSource;
            if (dt.Rows.Count == 0)
                throw new ApplicationException("No se encuentra informacion a actualizar");
            NovIncapacidadDs.NovIncapacidad_TCLRow dr = (NovIncapacidadDs.NovIncapacidad_TCLRow)dt.Rows[0];
            // Rows in state "H" cannot be changed.
            if (dr.Estado == "H")
                throw new ApplicationException("No se actualizar incapacidad en estado historica");
            using (UtilCLBD urilDB = new UtilCLBD(Motor))
            {
                if (!urilDB.VinculacionActiva(NumVinculacion))
                    throw new ApplicationException("Vinculacion esta inactivo o no existe");
                if ((DateTime)urilDB.FechaInicioFrecuencia(NumVinculacion) > FechaLiquidacion)
                    throw new ApplicationException("Fecha de liquidacion debe ser mayor o igual a fecha inicio frecuencia");
            }

            //Si el concepto es diferente pero en el mismo periodo de fechas me ande un error, igual a como se hace en el insert
            if (this.bdNovIncapacidad.ValidaConceptoNovIncapacidad(CodConcepto) == "")
                throw new ApplicationException("CodConcepto no esta activo, no es novedad o no es NoMonetario");
            // Passing Secuencia lets the check ignore the row being updated, so only another
            // incapacity with the same concept and dates blocks the update.
            if (this.bdNovIncapacidad.ValidaExisteIncapacidad(NumVinculacion, CodConcepto, FechaIni, FechaLiquidacion,Secuencia))
                throw new ApplicationException("Ya existe una incapacidad con este mismo concepto y fechas");

    
            bdNovIncapacidad.Actualizar(NumVinculacion, Secuencia, CodConcepto, FechaIni, CodDiagnosticoTipo, NumeroDias, Estado, CodActoAdministrativo, ActoAdministrativoFecha, ActoAdministrativoNumero, FechaLiquidacion);
            const int T_REF_NOVTIPO = 4;
            // FraccionarNovedad deletes only under the new concept. When the concept changes,
            // fractions filed under the old concept must be removed here, or they would remain as
            // orphans.
            if (dr.CodConcepto != CodConcepto)
                using (NovOcasionalPrc NovOcasionalPrc = new NovOcasionalPrc(Motor))
                    NovOcasionalPrc.BorrarNovedadesOrigen(NumVinculacion, dr.CodConcepto, T_REF_NOVTIPO, Secuencia);
            FraccionarNovedad(NumVinculacion, CodConcepto, FechaLiquidacion, FechaIni, NumeroDias, Secuencia,"R");
        }

        /// <summary>
        /// Verifica si el codigo de la vinculacion y la fecha de
        /// liquidacion que se envía para esa vinculacion tiene una 
        /// novedad de planta (ND-Incapacidad) Enfermedad Laboral (EN-Enfermedad General) 
        /// o (LM-Licencia por diagnostico cancer en la madre) caso en el que no se permite 
        /// ingresar la incapacidad
        /// </summary>
        /// <param name="NumVinculacion">Numero de Vinculacion que se Valida</param>
        /// <param name="FechaLiquidacion">fechaLiquidacion que se Valida</param>
        /// <param name="NumeroDias"> #Cantidad de Dias</param>
        public void SeEncuentraNovedadesCruzadas (decimal NumVinculacion,DateTime FechaLiquidacion,decimal NumeroDias)
        {
            // The period covers NumeroDias days inclusive of the liquidation date. For example, a
            // liquidation on March 1 with 3 days gives an end date of March 3, because 3 - 1 = 2
            // days are added.
            DateTime FechLiqTemp;
            decimal vinculacion;
            vinculacion = 0;
            if (NumeroDias > 0) NumeroDias -= 1;
             int limitacion;
            Object MaxFechaVacaciones = System.DBNull.Value;
            FechLiqTemp = FechaLiquidacion.AddDays((double)NumeroDias);
            using (ClasesGeneralesBD clasesGeneralesBD = new ClasesGeneralesBD(Motor))
            {
                vinculacion = clasesGeneralesBD.ObtieneVinculacionNovedad(NumVinculacion, FechaLiquidacion, FechLiqTemp);
                limitacion = clasesGeneralesBD.ObtienneNovedadTipo(vinculacion);
                // The novelty type is treated as bit flags. For example, a type of 6 gives 6 & 2 =
                // 2 and is rejected, while a type of 4 gives 0 and passes.
                if ((limitacion & Convert.ToInt16(T_REF_NOVTIPO)) == T_REF_NOVTIPO)
                    throw new ApplicationException("El Funcionario en esta fecha tiene un tipo de Novedad de Planta que no permite " + "ingresar Incapacidad, Favor revisar");
                MaxFechaVacaciones = clasesGeneralesBD.ObtieneMaxFechaVacaionesTomadas(NumVinculacion);
                // The vacation check applies only when a vacation date exists and configuration
                // 1104, which defaults to "N", is "S". A liquidation date earlier than that date
                // is then refused.
                if (MaxFechaVacaciones != System.DBNull.Value)
                    if (Motor.LeerConfiguracion(1104, "N") == "S")
                        if (FechaLiquidacion < (DateTime)MaxFechaVacaciones)
                            throw new ApplicationException(
                                "No se puede ingresar este tipo de " + " Novedad de Planta. El Funcionario se encuentra en vacaciones");
                

            }
        }
        
           
        /// <summary>
        /// Historic rows cannot be deleted. For other rows, the occasional novelties of origin type
        /// 4 under this Secuencia are removed before the incapacity row itself.
        /// </summary>
        public void Borrar(decimal NumVinculacion, decimal Secuencia)
        {
            bdNovIncapacidad.Seleccionar(NumVinculacion, Secuencia);
            NovIncapacidadDs.NovIncapacidad_TCLDataTable dt = (NovIncapacidadDs.NovIncapacidad_TCLDataTable)bdNovIncapacidad.DataSource;
            if (dt.Rows.Count == 0)
                throw new ApplicationException("No se encuentra informacion a eliminar");
            NovIncapacidadDs.NovIncapacidad_TCLRow dr = (NovIncapacidadDs.NovIncapacidad_TCLRow)dt.Rows[0];
            if (dr.Estado == "H")
                throw new ApplicationException("No se eliminar incapacidad en estado historica");

            const int T_REF_NOVTIPO = 4;
            using (NovOcasionalPrc NovOcasionalPrc = new NovOcasionalPrc(Motor))
            {
               
                NovOcasionalPrc.BorrarNovedadesOrigen(NumVinculacion, dr.CodConcepto, T_REF_NOVTIPO, Secuencia);
            }
            
            bdNovIncapacidad.Borrar(NumVinculacion, Secuencia);
        }

        
    }
    
}
