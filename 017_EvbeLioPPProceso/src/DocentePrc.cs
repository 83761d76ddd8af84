/*
 * Wraps the data layer for the docente record tied to a vinculación number: it loads one row into
 * flat properties with null flags, builds filter commands, inserts and updates the record, and
 * manages its origin documents. Seleccionar or SeleccionarSimple fill bdDocente's DataSource, and
 * CargarObjeto then copies the single row into the properties and sets Existe. Insertar and
 * Actualizar turn text input into decimal, string or DBNull.Value values before handing them to
 * bdDocente. When configuration 6424 reads "S" (strict mode below) they check required fields and
 * look up a date-based rule; otherwise they store default values. The document methods keep only
 * records and paths and leave files on disk to the caller.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Linq;
using Polly;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.CL.Modelo;
using EvbeLio.CL.Proceso;
using EvbeLio.EO.Proceso;
using EvbeLio.FM.BD;
using EvbeLio.FM.Modelo;
using EvbeLio.GE.Modelo;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using static EvbeLio.PP.BD.DocenteDs;
using System.Web;
using Docente_MPP = FendaNo.Modelo.PE.PEParticular.Docente_MPP;
using OrigenVincDocumento_MPP = FendaNo.Modelo.PE.PEParticular.OrigenVincDocumento_MPP;

namespace EvbeLio.PP.Proceso
{
    /// <summary>
    /// Holds the state of the last loaded record; each instance owns one DocenteBD and releases it
    /// in Dispose.
    /// </summary>
    public class DocentePrc : BasePrc
    {
        ClasesGeneralesPrc prcClasesGenerales;
        /// <summary>
        /// Data layer object; its DataSource holds the table from the last Seleccionar or
        /// SeleccionarSimple call, which CargarObjeto reads.
        /// </summary>
        DocenteBD bdDocente;

        /// <summary>
        /// True only when the last load returned exactly one row; zero rows and several rows both
        /// give false.
        /// </summary>
        public bool Existe { get; set; }

        /// <summary>
        /// Key of the loaded record; it is set only from a single row, so it keeps its earlier
        /// value when no single row was found.
        /// </summary>
        public decimal NumVinculacion { get; set; }
        public decimal CesantiasPagadas { get; set; }
        /// <summary>
        /// Each Is...Null flag pairs with the value above it, so read the flag first: when the flag
        /// is true, CargarObjeto leaves that value as an earlier load left it.
        /// </summary>
        public bool IsCesantiasPagadasNull { get; set; }
        public string ConPasivo { get; set; }
        public bool IsConPasivoNull { get; set; }
        public decimal RegimenPensiones { get; set; }
        public bool IsRegimenPensionesNull { get; set; }
        public decimal CodRegimenPension { get; set; }
        public bool IsCodRegimenPensionNull { get; set; }
        public decimal CodRegimenCesantia { get; set; }
        public bool IsCodRegimenCesantiaNull { get; set; }
        // Ticket 35827
        public decimal CodSituadoFiscal { get; set; }
        public bool IsCodSituadoFiscalNull { get; set; }

        // Galbedex
        public decimal CodRegimenCesantiasFMG { get; set; }
        /// <summary>
        /// In the extended group, the three numeric values are stored as text in the row and parsed
        /// to decimal on load.
        /// </summary>
        public bool IsCodRegimenCesantiasFMGNull { get; set; }
        public decimal CodNormaVinculacion { get; set; }
        public bool IsCodNormaVinculacionNull { get; set; }
        public decimal CodTipoVinculacion { get; set; }
        public bool IsCodTipoVinculacionNull { get; set; }
        public string ConPasivoFMG { get; set; }
        public bool IsConPasivoFMGNull { get; set; }
        // FIN Ticket 35827 2023-04-24

        public DocentePrc(Motor motor) : base(motor)
        {
            prcClasesGenerales = new ClasesGeneralesPrc(motor);
            bdDocente = new DocenteBD(motor);
        }

        /// <summary>
        /// Loads the record through the data layer's full query and copies it into the properties.
        /// </summary>
        public void Seleccionar(decimal numVinculacion)
        {
            bdDocente.Seleccionar(numVinculacion);
            CargarObjeto();
        }

        /// <summary>
        /// Same as Seleccionar, but through the data layer's simpler query, with false as its
        /// second argument.
        /// </summary>
        public void SeleccionarSimple(decimal numVinculacion)
        {
            bdDocente.SeleccionarSimple(numVinculacion, false);
            CargarObjeto();
        }

        /// <summary>
        /// Reads the typed table left in bdDocente.DataSource, so it must run right after one of
        /// the select calls.
        /// </summary>
        private void CargarObjeto()
        {
            Docente_TPPDataTable mtbDocente = (Docente_TPPDataTable)bdDocente.DataSource;
            // Any row count other than one leaves every property unchanged and only sets Existe to
            // false.
            if (mtbDocente.Rows.Count == 1)
            {
                Docente_TPPRow mDocente = (Docente_TPPRow)mtbDocente.Rows[0];
                NumVinculacion = mDocente.NumVinculacion;
                IsCesantiasPagadasNull = mDocente.IsCesantiasPagadasNull();
                if (!IsCesantiasPagadasNull) CesantiasPagadas = mDocente.CesantiasPagadas;
                IsConPasivoNull = mDocente.IsConPasivoNull();
                if (!IsConPasivoNull) ConPasivo = mDocente.ConPasivo;
                IsRegimenPensionesNull = mDocente.IsRegimenPensionesNull();
                if (!IsRegimenPensionesNull) RegimenPensiones = mDocente.RegimenPensiones;
                IsCodRegimenPensionNull = mDocente.IsCodRegimenPensionNull();
                if (!IsCodRegimenPensionNull) CodRegimenPension = mDocente.CodRegimenPension;
                IsCodRegimenCesantiaNull = mDocente.IsCodRegimenCesantiaNull();
                if (!IsCodRegimenCesantiaNull) CodRegimenCesantia = mDocente.CodRegimenCesantia;
                IsCodSituadoFiscalNull = mDocente.IsCodSituadoFiscalNull();
                if (!IsCodSituadoFiscalNull) CodSituadoFiscal = mDocente.CodSituadoFiscal;

                // Ticket 35827
                // Galbedex
                IsCodRegimenCesantiasFMGNull = mDocente.IsCodRegimenCesantiasFGNull();
                if (!IsCodRegimenCesantiasFMGNull) CodRegimenCesantiasFMG = decimal.Parse(mDocente.CodRegimenCesantiasFG);
                IsCodNormaVinculacionNull = mDocente.IsCodNormaVinculacionNull();
                if (!IsCodNormaVinculacionNull) CodNormaVinculacion = decimal.Parse(mDocente.CodNormaVinculacion);
                IsCodTipoVinculacionNull = mDocente.IsCodVinculacionTipoNull();
                if (!IsCodTipoVinculacionNull) CodTipoVinculacion = decimal.Parse(mDocente.CodVinculacionTipo);
                IsConPasivoFMGNull = mDocente.IsConPasivoFMGNull();
                if (!IsConPasivoFMGNull) ConPasivoFMG = mDocente.ConPasivoFMG;
                // FIN Ticket 35827 2023-04-24

                Existe = true;
            }
            else
                Existe = false;
        }

        /// <summary>
        /// Turns each numeric filter text into a decimal, or into DBNull.Value when
        /// Validar.EsNumero rejects it. For example, "12" becomes 12, while "" or "abc" become
        /// DBNull.Value. CodEmpleado is passed on unconverted, and the method returns the command
        /// that bdDocente builds.
        /// </summary>
        public IDbCommand CargarFiltro(string columnas, string orden, string numVinculacion, string codRegimenPension, string codRegimenCesantias, object CodEmpleado, string codRegimenCesantiasFMG)
        {
            object dblNumVinculacion = DBNull.Value;
            if (Validar.EsNumero(numVinculacion)) dblNumVinculacion = decimal.Parse(numVinculacion);

            object dblCodRegimenPension = DBNull.Value;
            if (Validar.EsNumero(codRegimenPension)) dblCodRegimenPension = decimal.Parse(codRegimenPension);

            object dblcodRegimenCesantias = DBNull.Value;
            if (Validar.EsNumero(codRegimenCesantias)) dblcodRegimenCesantias = decimal.Parse(codRegimenCesantias);

            // Ticket 35827 Galbedex
            object dblCodRegimenCesantiasFMG= DBNull.Value;
            if (Validar.EsNumero(codRegimenCesantiasFMG)) dblCodRegimenCesantiasFMG = decimal.Parse(codRegimenCesantiasFMG);

            return bdDocente.CargarFiltro(columnas, orden, dblNumVinculacion, dblCodRegimenPension, dblcodRegimenCesantias,CodEmpleado, dblCodRegimenCesantiasFMG);
        }
        /// <summary>
        /// Same conversion as the overload above, with the query's own columns and order.
        /// </summary>
        public IDbCommand CargarFiltro(string numVinculacion, string codRegimenPension, string codRegimenCesantias, object CodEmpleado,string codRegimenCesantiasFMG)
        {
            object dblNumVinculacion = DBNull.Value;
            if (Validar.EsNumero(numVinculacion)) dblNumVinculacion = decimal.Parse(numVinculacion);

            object dblCodRegimenPension = DBNull.Value;
            if (Validar.EsNumero(codRegimenPension)) dblCodRegimenPension = decimal.Parse(codRegimenPension);

            object dblcodRegimenCesantias = DBNull.Value;
            if (Validar.EsNumero(codRegimenCesantias)) dblcodRegimenCesantias = decimal.Parse(codRegimenCesantias);

            // Ticket 35827 Galbedex
            object dblCodRegimenCesantiasFMG = DBNull.Value;
            if (Validar.EsNumero(codRegimenCesantiasFMG)) dblCodRegimenCesantiasFMG = decimal.Parse(codRegimenCesantiasFMG);

            return bdDocente.CargarFiltro(dblNumVinculacion, dblCodRegimenPension, dblcodRegimenCesantias, CodEmpleado, dblCodRegimenCesantiasFMG); 
        }

        // Ticket 35827 Galbedex 24-04-2023
        public decimal Insertar(decimal numVinculacion, string cesantiasPagadas, string conPasivo, string regimenPensiones, string codRegimenPension, string codRegimenCesantia, string codSituadoFiscal, string codRegimenCesantiasFMG, string codNormaVinculacion, string codTipoVinculacion, string conPasivoFMG, string esFallo = null)
        {
            // Calls SeleccionarSimple first to refuse a duplicate; as a side effect, the
            // properties and Existe then reflect the state before the insert, not the inserted
            // values.
            SeleccionarSimple(numVinculacion);
            if (Existe) throw new ApplicationException(string.Format("Ya existe un registro de informacion docente para la vinculación {0}", numVinculacion.ToString()));
            // Ticket 35856 Galbedex
            if(Motor.LeerConfiguracion(6424, "N") == "S")
            {
                // Strict mode rejects only the exact empty string; a null argument passes these
                // six checks.
                if (codRegimenCesantiasFMG == "") throw new ApplicationException("El campo Regimen Cesantias GALBEDEX no puede ser vacio");
                if (codNormaVinculacion == "") throw new ApplicationException("El campo Norma Vinculación no puede ser vacio");
                if (codTipoVinculacion == "") throw new ApplicationException("El campo Tipo Vinculación GALBEDEX no puede ser vacio");
                if (conPasivoFMG == "") throw new ApplicationException("El campo Con Pasivo GALBEDEX no puede ser vacio");
                if (regimenPensiones == "") throw new ApplicationException("El campo Regimen Pensión GALBEDEX no puede ser vacio");
                if (codSituadoFiscal == "") throw new ApplicationException("El campo Fuente de Recursos no puede ser vacio");
            }
            else
            {
                // Outside strict mode, the value sent as codTipoVinculacion is stored as
                // regimenPensiones, and the four extended fields become "0", so they are saved as
                // 0 instead of DBNull.Value. For example, codTipoVinculacion "3" gives a stored
                // regimen of 3 and a tipo of 0.
                regimenPensiones = codTipoVinculacion;
                codTipoVinculacion = "0";
                codNormaVinculacion = "0";
                codRegimenCesantiasFMG = "0";
                conPasivoFMG = "0";
            }
            
            // FIN Ticket 35856 Galbedex


            object dblCesantiasPagadas = DBNull.Value;
            // Numeric text becomes a decimal and anything else becomes DBNull.Value; the text
            // fields below become DBNull.Value only when null or empty.
            if (Validar.EsNumero(cesantiasPagadas)) dblCesantiasPagadas = decimal.Parse(cesantiasPagadas);

            object strConPasivo = DBNull.Value;
            if (!string.IsNullOrEmpty(conPasivo)) strConPasivo = conPasivo;

            // Outside strict mode, this parses the value that arrived as codTipoVinculacion.
            object dblRegimen = DBNull.Value;
            if (Validar.EsNumero(regimenPensiones)) dblRegimen = decimal.Parse(regimenPensiones);

            object dblRegimenPension = DBNull.Value;
            if (Validar.EsNumero(codRegimenPension)) dblRegimenPension = decimal.Parse(codRegimenPension);

            object dblCodRegimenCesantia = DBNull.Value;
            if (Validar.EsNumero(codRegimenCesantia)) dblCodRegimenCesantia = decimal.Parse(codRegimenCesantia);

            // Ticket 35827 Galbedex
            object dblCodSituadoFiscal = DBNull.Value;
            if (Validar.EsNumero(codSituadoFiscal)) dblCodSituadoFiscal = decimal.Parse(codSituadoFiscal);

            object dblCodRegimenCesantiasFMG = DBNull.Value;
            if (Validar.EsNumero(codRegimenCesantiasFMG)) dblCodRegimenCesantiasFMG = decimal.Parse(codRegimenCesantiasFMG);

            // Outside strict mode, this overwrites the "0" set above with codRegimenCesantia when
            // that is numeric. A codRegimenCesantia of "5" stores 5 in both cesantía columns,
            // while a non-numeric one leaves the extended column at 0.
            if (Motor.LeerConfiguracion(6424, "N") != "S")
                if (Validar.EsNumero(codRegimenCesantia)) dblCodRegimenCesantiasFMG = decimal.Parse(codRegimenCesantia);

            object dblCodNormaVinculacion = DBNull.Value;
            if (Validar.EsNumero(codNormaVinculacion)) dblCodNormaVinculacion = decimal.Parse(codNormaVinculacion);

            object dblCodTipoVinculacion = DBNull.Value;
            // Outside strict mode, this is the "0" assigned above, so 0 is stored.
            if (Validar.EsNumero(codTipoVinculacion)) dblCodTipoVinculacion = decimal.Parse(codTipoVinculacion);

            object strConPasivoFMG = DBNull.Value;
            if (!string.IsNullOrEmpty(conPasivoFMG)) strConPasivoFMG = conPasivoFMG;

            // Ticket 35836 Integración APIManager (Se agrega el campo esFallo)
            object strEsFallo = DBNull.Value;
            // esFallo defaults to null, which is stored as DBNull.Value.
            if (!string.IsNullOrEmpty(esFallo)) strEsFallo = esFallo;
            // Fin Ticket 35836 Integración APIManager

            // Ticket 35856 Galbedex
            // Validación de Reglas de Validación Galbedex
            if (Motor.LeerConfiguracion(6424, "N") == "S")
            {
                // The vinculación and continuity lookups run on every strict call, although their
                // date is used only by the rule check below.
                using (VinculacionPrc prcVinculacion = new VinculacionPrc(Motor))
                {
                    Vinculacion_MPP vinculacion = prcVinculacion.SeleccionarModelo(numVinculacion);
                    // The date for the rule starts as the vinculación's posesión date.
                    DateTime? fechaPosesionFinal = vinculacion.POSESIONFECHA.Value;
                    using (ValidarContinuidadPrc prcContinuidad = new ValidarContinuidadPrc(Motor))
                    {
                        // A continuity result replaces that date with its continuity date when
                        // present, or otherwise with its own posesión date; a null result keeps
                        // the vinculación date.
                        EmpleadoEntidadActiva continuidad = prcContinuidad.ContinuidadConCesantiasApi(vinculacion.CODEMPLEADO, vinculacion.POSESIONFECHA.Value, true);
                        if (continuidad != null)
                        {
                            if (continuidad.CONTINUIDADFECHA.HasValue) fechaPosesionFinal = continuidad.CONTINUIDADFECHA;
                            else fechaPosesionFinal = continuidad.POSESIONFECHA;
                        }
                    }

                    // The rule is checked only when esFallo is exactly "N"; null, empty or any
                    // other value skips it, and so does the default call.
                    if (!string.IsNullOrEmpty(esFallo) && esFallo == "N")
                    {
                        // The codes are parsed again from the text arguments, and the date passes
                        // through its short date text into Fecha.ParseFecha. A null rule means no
                        // match and throws before anything is written.
                        ReglasValidacionOV_MPP reglaOV = bdDocente.validarRegla(Decimal.Parse(codNormaVinculacion), Decimal.Parse(codTipoVinculacion), Fecha.ParseFecha(fechaPosesionFinal.Value.ToShortDateString()), Decimal.Parse(regimenPensiones), Decimal.Parse(codRegimenCesantiasFMG), conPasivoFMG, Decimal.Parse(codSituadoFiscal));
                        if (reglaOV == null)
                            throw new ApplicationException(string.Format("La fecha posesión no corresponde con las reglas de validación para esta Norma de Vinculación."));
                    }
                }
            }
            // Fin Ticket 35856 Galbedex

            bdDocente.Insertar(numVinculacion, dblCesantiasPagadas, strConPasivo, dblRegimen, dblRegimenPension, dblCodRegimenCesantia, dblCodSituadoFiscal, dblCodRegimenCesantiasFMG, dblCodNormaVinculacion, dblCodTipoVinculacion, strConPasivoFMG, strEsFallo);

            // Returns the key it was given; no new key is created here.
            return numVinculacion;
        }

        /// <summary>
        /// Runs the same conversions, strict checks and rule lookup as Insertar, in the same order,
        /// but without the duplicate check, and ends in bdDocente.Actualizar.
        /// </summary>
        public void Actualizar(decimal numVinculacion, string cesantiasPagadas, string conPasivo, string regimenPensiones, string codRegimenPension, string codRegimenCesantia, string codSituadoFiscal, string codRegimenCesantiasFMG, string codNormaVinculacion, string codTipoVinculacion, string conPasivoFMG, string esFallo = null)
        {
            // Ticket 35856 Galbedex
            if (Motor.LeerConfiguracion(6424, "N") == "S")
            {
                if (codRegimenCesantiasFMG == "") throw new ApplicationException("El campo Regimen Cesantias GALBEDEX no puede ser vacio");
                if (codNormaVinculacion == "") throw new ApplicationException("El campo Norma Vinculación no puede ser vacio");
                if (codTipoVinculacion == "") throw new ApplicationException("El campo Tipo Vinculación GALBEDEX no puede ser vacio");
                if (conPasivoFMG == "") throw new ApplicationException("El campo Con Pasivo GALBEDEX no puede ser vacio");
                if (regimenPensiones == "") throw new ApplicationException("El campo Regimen Pensión GALBEDEX no puede ser vacio");
                if (codSituadoFiscal == "") throw new ApplicationException("El campo Fuente de Recursos no puede ser vacio");
            }
            else
            {
                // Si no esta parametrizado los campos tienen que cargar de manera normal
                regimenPensiones = codTipoVinculacion;
                codTipoVinculacion = "0";
                codNormaVinculacion = "0";
                codRegimenCesantiasFMG = "0";
                conPasivoFMG = "0";
            }

            // FIN Ticket 35856 Galbedex


            object dblCesantiasPagadas = DBNull.Value;
            if (Validar.EsNumero(cesantiasPagadas))
                dblCesantiasPagadas = decimal.Parse(cesantiasPagadas);

            object strConPasivo = DBNull.Value;
            if (!string.IsNullOrEmpty(conPasivo))
                strConPasivo = conPasivo;

            object dblRegimen = DBNull.Value;
            if (Validar.EsNumero(regimenPensiones))
                dblRegimen = decimal.Parse(regimenPensiones);

            object dblRegimenPension = DBNull.Value;
            if (Validar.EsNumero(codRegimenPension))
                dblRegimenPension = decimal.Parse(codRegimenPension);
            object dblCodRegimenCesantia = DBNull.Value;
            if (Validar.EsNumero(codRegimenCesantia))
                dblCodRegimenCesantia = decimal.Parse(codRegimenCesantia);

            // Ticket 35827
            object dblCodSituadoFiscal = DBNull.Value;
            if (Validar.EsNumero(codSituadoFiscal)) dblCodSituadoFiscal = decimal.Parse(codSituadoFiscal);

            object dblCodRegimenCesantiasFMG = DBNull.Value;
            if (Validar.EsNumero(codRegimenCesantiasFMG)) dblCodRegimenCesantiasFMG = decimal.Parse(codRegimenCesantiasFMG);
            
            // Cuando esta sin galbedex se le copia el regimen de cesantias
            if (Motor.LeerConfiguracion(6424, "N") != "S")
                if (Validar.EsNumero(codRegimenCesantia)) dblCodRegimenCesantiasFMG = decimal.Parse(codRegimenCesantia);

            object dblCodNormaVinculacion = DBNull.Value;
            if (Validar.EsNumero(codNormaVinculacion)) dblCodNormaVinculacion = decimal.Parse(codNormaVinculacion);

            object dblCodTipoVinculacion = DBNull.Value;
            if (Validar.EsNumero(codTipoVinculacion)) dblCodTipoVinculacion = decimal.Parse(codTipoVinculacion);

            object strConPasivoFMG = DBNull.Value;
            if (!string.IsNullOrEmpty(conPasivoFMG)) strConPasivoFMG = conPasivoFMG;
            // FIN Ticket 35827 2023-04-24

            // Ticket 35836 Integración APIManager (Se agrega el campo esFallo)
            object strEsFallo = DBNull.Value;
            if (!string.IsNullOrEmpty(esFallo)) strEsFallo = esFallo;
            // Fin Ticket 35836 Integración APIManager

            // Ticket 35856 Galbedex
            // Validación de Reglas de Validación Galbedex
            if (Motor.LeerConfiguracion(6424, "N") == "S")
            {
                using (VinculacionPrc prcVinculacion = new VinculacionPrc(Motor))
                {
                    Vinculacion_MPP vinculacion = prcVinculacion.SeleccionarModelo(numVinculacion);
                    DateTime? fechaPosesionFinal = vinculacion.POSESIONFECHA.Value;
                    using (ValidarContinuidadPrc prcContinuidad = new ValidarContinuidadPrc(Motor))
                    {
                        EmpleadoEntidadActiva continuidad = prcContinuidad.ContinuidadConCesantiasApi(vinculacion.CODEMPLEADO, vinculacion.POSESIONFECHA.Value, true);
                        if (continuidad != null)
                        {
                            if (continuidad.CONTINUIDADFECHA.HasValue) fechaPosesionFinal = continuidad.CONTINUIDADFECHA;
                            else fechaPosesionFinal = continuidad.POSESIONFECHA;
                        }
                    }

                    // As in Insertar, a null or empty esFallo skips the rule, so an update that
                    // omits esFallo is saved without matching any rule.
                    if (!string.IsNullOrEmpty(esFallo) && esFallo == "N")
                    {
                        ReglasValidacionOV_MPP reglaOV = bdDocente.validarRegla(Decimal.Parse(codNormaVinculacion), Decimal.Parse(codTipoVinculacion), Fecha.ParseFecha(fechaPosesionFinal.Value.ToShortDateString()), Decimal.Parse(regimenPensiones), Decimal.Parse(codRegimenCesantiasFMG), conPasivoFMG, Decimal.Parse(codSituadoFiscal));
                        if (reglaOV == null)
                            throw new ApplicationException(string.Format("La fecha posesión no corresponde con las reglas de validación para esta Norma de Vinculación."));
                    }
                }
            }
            // Fin Ticket 35856 Galbedex
            
            bdDocente.Actualizar(numVinculacion, dblCesantiasPagadas, strConPasivo, dblRegimen, dblRegimenPension, dblCodRegimenCesantia, dblCodSituadoFiscal, dblCodRegimenCesantiasFMG, dblCodNormaVinculacion, dblCodTipoVinculacion, strConPasivoFMG, strEsFallo);
            // FIN Ticket 35827 2023-04-24
        }
        //Cargar Tipos de Documentos de Origen Vinculación para uso en formulario de docente
        public List<OrigenVinculacionDocumento> CargarDocumentos(decimal numVinculacion)
        {
            // Returns the data layer's list, which ValidarDocumentos filters by EsObligatorio and
            // Ruta.
            List<OrigenVinculacionDocumento> documentos = bdDocente.CargarDocumentos(numVinculacion);
            return documentos;
        }

        public string ObtenerNuevoNombreArchivo(string nombreActual, decimal numVinculacion, decimal codTipoDocumento)
        {
            // The extension is the text after the last dot, or the whole name when there is no
            // dot. For example, "acta.final.pdf" with vinculación 1001 and type 7 gives
            // "NUM-CN1001-TD7.pdf", while "acta" gives "NUM-CN1001-TD7.acta".
            string[] extensiones = nombreActual.Split('.');
            string extension = extensiones[extensiones.Length-1];

            return string.Format("NUM-CN{0}-TD{1}.{2}",numVinculacion,codTipoDocumento,extension);

        }

        public void InsertarDocumento(decimal numVinculacion, decimal codTipoDocumento, string nombreActual, string nuevoNombre, string ruta)
        {
            // Only stores the record: the caller chooses nuevoNombre, for example from
            // ObtenerNuevoNombreArchivo, and saves the file at ruta itself.
            OrigenVincDocumento_MPP documento = new OrigenVincDocumento_MPP();
            documento.NUMVINCULACION = numVinculacion;
            documento.CODTIPODOCORIGENVINC = codTipoDocumento;
            documento.NOMBRE = nuevoNombre;
            documento.NOMBREORIGINAL = nombreActual;
            documento.RUTA = ruta;
            bdDocente.InsertarDocumento(documento);
        }

        public ReglasValidacionOV_MPP ValidarReglaOV (decimal codNormaVinculacion, decimal codTipovinculacion, decimal codRegimenPensiones, decimal codRegimenCesantiasFG, string pasivo, decimal codSituadoFiscal)
        {
            // Unlike the validarRegla call in Insertar and Actualizar, this lookup takes no
            // posesión date.
            ReglasValidacionOV_MPP regla = bdDocente.ValidarReglaOV(codNormaVinculacion, codTipovinculacion, codRegimenPensiones, codRegimenCesantiasFG, pasivo, codSituadoFiscal);
            return regla;
        }

        public OrigenVincDocumento_MPP SeleccionarDocumento(decimal numVinculacion, decimal codTipoDocumento)
        {
            OrigenVincDocumento_MPP documento = bdDocente.SeleccionarDocumento(numVinculacion, codTipoDocumento);
            return documento;
        }

        public List<OrigenVincDocumento_MPP> SeleccionarDocumentosOV(decimal numVinculacion)
        {
            List<OrigenVincDocumento_MPP> documentos = bdDocente.SeleccionarDocumentosOV(numVinculacion);
            return documentos;
        }

        public string EliminarDocumento(decimal numVinculacion, decimal codTipoDocumento)
        {
            // The record is read before it is deleted so that its RUTA can be returned; the file
            // itself is left for the caller to remove.
            OrigenVincDocumento_MPP documento = SeleccionarDocumento(numVinculacion, codTipoDocumento);
            string rutaArchivo = documento.RUTA;
            bdDocente.EliminarDocumento(numVinculacion, codTipoDocumento);
            return rutaArchivo;
        }

        public void Eliminar(decimal numVinculacion)
        {
            // Deletes the docente row first, then each origin document record of the vinculación;
            // files stored at their RUTA values are not touched here.
            bdDocente.Eliminar(numVinculacion);
            List<OrigenVincDocumento_MPP> documentos = SeleccionarDocumentosOV(numVinculacion);
            foreach (OrigenVincDocumento_MPP documento in documentos)
            {
                bdDocente.EliminarDocumento(documento.NUMVINCULACION, documento.CODTIPODOCORIGENVINC);
            }
        }
        public void ValidarDocumentos(decimal numVinculacion)
        {
            List<OrigenVinculacionDocumento> listDocumentos = CargarDocumentos(numVinculacion);
            // Collects the names of documents marked "S" as obligatory whose Ruta is null or
            // empty. For example, missing "Acta" and "Decreto" give "Estos Documentos son
            // Obligatorios Acta, Decreto", while an empty result passes silently.
            string[] faltantes = listDocumentos.FindAll(f => f.EsObligatorio == "S" && string.IsNullOrEmpty(f.Ruta)).Select(s => s.TipoDocOrigenVinc).ToArray();
            if (faltantes.Count() > 0) throw new ApplicationException(string.Format("Estos Documentos son Obligatorios {0}", string.Join(", ", faltantes)));
        }
        // Ticket 35824 Seleccionar Docente
        public Docente_MPP SeleccionarDocente(decimal numVinculacion)
        {
            // Returns the model straight from the data layer, without touching the properties or
            // Existe.
            return bdDocente.SeleccionarDocente(numVinculacion);
        }
        protected override void Dispose(bool disposing)
        {
            // Only bdDocente is disposed here, and it is set to null either way, so any later call
            // that reaches it fails.
            if (disposing)
            {
                bdDocente.Dispose();
            }
            bdDocente = null;
            base.Dispose(disposing);
        }
    }
}
