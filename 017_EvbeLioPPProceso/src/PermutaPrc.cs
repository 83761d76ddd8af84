/*
 * Carries out a permuta between two employee vinculaciones, called the NOM and TER sides in
 * Permuta_E, and supplies the lookups and checks around it. ValidarFormulario rejects the pair
 * with an ApplicationException when either side fails a rule or their job data differ.
 * EjecutarPermuta loads each side's current detail record and computes a new detail number for
 * each vinculación. It then calls LiberarOcurrencia for each side, which hands that side's
 * occurrence data to OcurrenciaHistoriaPrc. Finally it passes both records to ProcesarPermuta,
 * which inserts the swapped detail records and confirms each one. The list and lookup methods each
 * open their own PermutaBD or VinculacionDetBD over the inherited Motor and dispose it before
 * returning.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.CL.Modelo;
using EvbeLio.EO.Proceso;
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using System;
using System.Collections.Generic;
using System.Linq;

namespace EvbeLio.PP.Proceso
{
    /// <summary>
    /// Clase que gestiona el proceso de permuta que se ejecuta en la aplicación: Humano.Promociones.Proceso
    /// <para>Version: 1.0.0</para>
    /// </summary>
    public class PermutaPrc : BasePrc
    {
        #region CONSTRUCTOR

        private readonly Motor _motor;

        /// <summary>
        /// Passes the engine to BasePrc; the methods below open their data objects over the
        /// inherited Motor, and the same instance is also kept in _motor.
        /// </summary>
        public PermutaPrc(Motor MotorPrc) : base(MotorPrc)
        {
            _motor = MotorPrc;
        }

        #endregion CONSTRUCTOR

        #region VARIABLES

        private bool bFechas;

        #endregion VARIABLES



        #region METODOS PUBLICOS

        /// <summary>
        /// Obtiene un registro empleado
        /// </summary>        
        /// <param name="CodEmpleado"></param>        
        public InfoEmpleadoPermuta_MVPP ObtenerInformacionEmpleado(decimal CodEmpleado)
        {
            // Delegates the lookup to PermutaBD; the using block disposes the data object even
            // though the result is returned from inside it.
            using (var DatosServicios = new PermutaBD(Motor))
            {
                return DatosServicios.ObtenerDatosEmpleado(CodEmpleado);
            }
        }

        /// <summary>
        /// Obtener si un empleado es Docente
        /// <para>Tabla: <see cref="EDUCADOR"/></para>
        /// <para>Versión: 1.1.0</para>
        /// <para>Llamados: <see cref="VinculacionDetBD.BuscarVinculacionDetActual(decimal)"/></para>
        /// <para>Llamados: <see cref="VinculacionDetBD.ObtenerCodEsquema(decimal, decimal)"/></para>
        /// <para>Llamados: <see cref="VinculacionDetBD.ValidaEducador(decimal)"/></para>
        /// </summary>
        /// <para>Fecha creación: 2024-02-05</para> <para>Fecha modificación: 2024-02-05</para>
        /// <param name="dNumvinculacion">Recibe el num de la vinculación</param>

        public bool EsDocente(decimal dNumvinculacion)
        {
            using (var ctlDetalle = new VinculacionDetBD(Motor))
            {
                // The current detail number comes back as text and is parsed, so a non-numeric
                // result makes decimal.Parse throw instead of the method returning false.
                decimal dVinculaciondet = decimal.Parse(ctlDetalle.BuscarVinculacionDetActual(dNumvinculacion));
                // The schema of that current detail decides the answer, not the vinculación as a
                // whole.
                decimal dCodesquema = ctlDetalle.ObtenerCodEsquema(dNumvinculacion, dVinculaciondet);

                // Any nonzero value from ValidaEducador counts as a teacher; 0 gives false.
                if (ctlDetalle.ValidaEducador(dCodesquema) != 0)
                    return true;

                return false;
            }
        }

        /// <summary>
        /// Obtener la lista de Sucursales
        /// <para>Tabla: <see cref="SUCURSAL"/></para>
        /// <para>Versión: 1.0.0</para>>
        /// <para>Llamados: <see cref="ListaSucursal"/></para>
        /// </summary>
        public List<Sucursal_MPP> ListaSucursal()
        {
            // This empty list is replaced by the query result below, so the placeholder is added
            // to the list that PermutaBD returns.
            var lstLista = new List<Sucursal_MPP>();
            var Seleccionar = new Sucursal_MPP();

            Seleccionar.CODSUCURSAL = 0;
            Seleccionar.SUCURSAL = "Seleccionar...";

            using (var motorBD = new PermutaBD(Motor))
            {
                lstLista = motorBD.ListaSucursal();
                // Add appends, so the code 0 placeholder becomes the last element, after every
                // branch row from the query.
                lstLista.Add(Seleccionar);

                return lstLista;
            }
        }

        /// <summary>
        /// Obtener la lista de Actos administrativos
        /// <para>Tabla: <see cref="ACTOADMINISTRATIVO"/></para>
        /// <para>Versión: 1.0.0</para>>
        /// <para>Llamados: <see cref="ListaActoAdministrativo"/></para>
        /// </summary>
        public List<ActoAdministrativo_MTH> ListaActoAdministrativo()
        {
            var lstLista = new List<ActoAdministrativo_MTH>();
            var Seleccionar = new ActoAdministrativo_MTH();

            Seleccionar.CODACTOADMINISTRATIVO = 0;
            Seleccionar.ACTOADMINISTRATIVO = "Seleccionar...";

            using (var motorBD = new PermutaBD(Motor))
            {
                lstLista = motorBD.ListaActoAdministrativo();
                // As in ListaSucursal, the code 0 placeholder is appended after the rows, so it
                // sits at the end of the returned list.
                lstLista.Add(Seleccionar);

                return lstLista;
            }
        }

        /// <summary>
        /// Writes the swapped detail records. The object passed as ModeloVinculacionDet2 is
        /// rewritten for employee 1, and the one passed as ModeloVinculacionDet1 is rewritten for
        /// employee 2. Each employee therefore receives the partner's detail data under their own
        /// identity. Both objects are changed in place. dVinculacionDet1 and dVinculacionDet2 are
        /// the new detail numbers that EjecutarPermuta computes with CalculaVinculacionDet.
        /// </summary>
        public void ProcesarPermuta(VinculacionDet_MPP ModeloVinculacionDet1, VinculacionDet_MPP ModeloVinculacionDet2, Permuta_E datosPermuta, decimal CodVinculacionNovedad, decimal CodSituacionLaboral, decimal dVinculacionDet1, decimal dVinculacionDet2)
        {
            VinculacionDet_MPP modeloBusqueda = null;
            VinculacionDet_MPP modeloBusquedaPar = null;

            using (var motorBD = new VinculacionDetBD(Motor))
            {
                // The models are crossed: modeloBusqueda refers to the second record and
                // modeloBusquedaPar to the first.
                modeloBusqueda = ModeloVinculacionDet2;
                modeloBusquedaPar = ModeloVinculacionDet1;

                // Identity and pay fields are copied into locals before any write, because each
                // model object is overwritten with the other one's values. Writing
                // modeloBusqueda.CODEMPLEADO first would otherwise overwrite
                // ModeloVinculacionDet2's own employee code before it is read for the partner.
                var codempleado = ModeloVinculacionDet1.CODEMPLEADO;
                var numvinculacion = ModeloVinculacionDet1.NUMVINCULACION;
                var codempleadopar = ModeloVinculacionDet2.CODEMPLEADO;
                var numvinculacionpar = ModeloVinculacionDet2.NUMVINCULACION;
                var grado = ModeloVinculacionDet1.GRADO;
                var gradopar = ModeloVinculacionDet2.GRADO;
                var basico = ModeloVinculacionDet1.BASICO;
                var basicopar = ModeloVinculacionDet2.BASICO;
                var codnivelEducacion = ModeloVinculacionDet1.CODNIVELEDUCACION;
                var codnivelEducacionpar = ModeloVinculacionDet2.CODNIVELEDUCACION;

                // Identity, grade, basic salary and education level follow employee 1; fields not
                // assigned below keep whatever the second record held.
                modeloBusqueda.CODEMPLEADO = codempleado;
                modeloBusqueda.NUMVINCULACION = numvinculacion;
                modeloBusqueda.VINCULACIONDET = dVinculacionDet1;
                // Both new records get TIPOREG 4, open end dates, no DETORIGEN, the current time
                // and the certificate's user.
                modeloBusqueda.TIPOREG = 4;
                modeloBusqueda.FECHAFIN = null;
                modeloBusqueda.FECHAFINLIQ = null;
                modeloBusqueda.FECHACREACION = DateTime.Now;
                modeloBusqueda.DETORIGEN = null;
                modeloBusqueda.USUARIO = Motor.Certificado.Usuario;
                modeloBusqueda.CODVINCULACIONNOVEDAD = CodVinculacionNovedad;
                modeloBusqueda.CODSITUACIONLABORAL = CodSituacionLaboral;
                // Liquidation start date, start date and administrative act come from the NOM_
                // fields for both employees, so both new records share the same dates and act.
                modeloBusqueda.FECHAINILIQ = datosPermuta.NOM_FECHAINILIQ;
                // Employee 1's record takes its branch and cost centre from the NOM_ fields of
                // datosPermuta.
                modeloBusqueda.CODSUCURSAL = datosPermuta.NOM_CODSUCURSAL;
                modeloBusqueda.CODCENTROCOSTO = datosPermuta.NOM_CODCENTROCOSTO;
                modeloBusqueda.FECHAINI = datosPermuta.NOM_FECHAINI;
                modeloBusqueda.CODACTOADMINISTRATIVO = datosPermuta.NOM_CODACTOADMINISTRATIVO;
                modeloBusqueda.FECHAACTOADMINISTRATIVO = datosPermuta.NOM_FECHAACTOADMINISTRATIVO;
                modeloBusqueda.NUMEROACTOADMINISTRATIVO = datosPermuta.NOM_NUMACTOADMINISTRATIVO;
                modeloBusqueda.GRADO = grado;
                modeloBusqueda.BASICO = basico;
                modeloBusqueda.CODNIVELEDUCACION = codnivelEducacion;

                modeloBusquedaPar.CODEMPLEADO = codempleadopar;
                modeloBusquedaPar.NUMVINCULACION = numvinculacionpar;
                modeloBusquedaPar.VINCULACIONDET = dVinculacionDet2;
                modeloBusquedaPar.TIPOREG = 4;
                modeloBusquedaPar.FECHAFIN = null;
                modeloBusquedaPar.FECHAFINLIQ = null;
                modeloBusquedaPar.FECHACREACION = DateTime.Now;
                modeloBusquedaPar.DETORIGEN = null;
                modeloBusquedaPar.USUARIO = Motor.Certificado.Usuario;
                modeloBusquedaPar.CODVINCULACIONNOVEDAD = CodVinculacionNovedad;
                modeloBusquedaPar.CODSITUACIONLABORAL = CodSituacionLaboral;
                modeloBusquedaPar.FECHAINILIQ = datosPermuta.NOM_FECHAINILIQ;
                // Only branch and cost centre differ from the first block: for the partner they
                // come from the TER_ fields.
                modeloBusquedaPar.CODSUCURSAL = datosPermuta.TER_CODSUCURSAL;
                modeloBusquedaPar.CODCENTROCOSTO = datosPermuta.TER_CODCENTROCOSTO;
                modeloBusquedaPar.FECHAINI = datosPermuta.NOM_FECHAINI;
                modeloBusquedaPar.CODACTOADMINISTRATIVO = datosPermuta.NOM_CODACTOADMINISTRATIVO;
                modeloBusquedaPar.FECHAACTOADMINISTRATIVO = datosPermuta.NOM_FECHAACTOADMINISTRATIVO;
                modeloBusquedaPar.NUMEROACTOADMINISTRATIVO = datosPermuta.NOM_NUMACTOADMINISTRATIVO;
                modeloBusquedaPar.GRADO = gradopar;
                modeloBusquedaPar.BASICO = basicopar;
                modeloBusquedaPar.CODNIVELEDUCACION = codnivelEducacionpar;

                // One Confirmar instance serves both records. Each insert is followed at once by
                // confirming that vinculación and its new detail number, with employee 1 handled
                // first.
                using (Confirmar ConfirmarDatos = new Confirmar(Motor))
                {
                    motorBD.InsertarModelo(modeloBusqueda);
                    // NUMVINCULACION is converted to decimal by going through its text form.
                    ConfirmarDatos.Ejecutar(decimal.Parse(modeloBusqueda.NUMVINCULACION.ToString()), modeloBusqueda.VINCULACIONDET);
                    motorBD.InsertarModelo(modeloBusquedaPar);
                    ConfirmarDatos.Ejecutar(decimal.Parse(modeloBusquedaPar.NUMVINCULACION.ToString()), modeloBusquedaPar.VINCULACIONDET);
                }
            }
        }

        /// <summary>
        /// Runs a whole permuta from the form data. It loads both current detail records, computes
        /// new detail numbers, releases each side's occurrences and writes the swapped records. The
        /// inner calls open their own data objects while this VinculacionDetBD stays open.
        /// </summary>
        public void EjecutarPermuta(Permuta_E datosPermuta)
        {
            VinculacionDet_MPP modeloBusqueda = null;
            VinculacionDet_MPP modeloBusquedaPar = null;

            using (var motorBD = new VinculacionDetBD(Motor))
            {
                // The NOM side is read with NOM_NUMVINCULACION and NOM_VINCULACIONDET, and the
                // partner with the TER_ pair; they become ModeloVinculacionDet1 and
                // ModeloVinculacionDet2 of ProcesarPermuta.
                modeloBusqueda = motorBD.SeleccionarModelo(datosPermuta.NOM_NUMVINCULACION, datosPermuta.NOM_VINCULACIONDET);
                modeloBusquedaPar = motorBD.SeleccionarModelo(datosPermuta.TER_NUMVINCULACION, datosPermuta.TER_VINCULACIONDET);

                // New detail numbers are computed before anything is inserted. They are then used
                // both for the occurrence history and for the inserted records, so both steps
                // refer to the same detail.
                decimal dVinculacionDetnew = motorBD.CalculaVinculacionDet(System.Decimal.Parse(modeloBusqueda.NUMVINCULACION.ToString()));
                decimal dVinculacionDetnewPer = motorBD.CalculaVinculacionDet(System.Decimal.Parse(modeloBusquedaPar.NUMVINCULACION.ToString()));

                // Configuration keys 6918 and 6919 default to "0"; a stored value that isn't a
                // decimal makes Decimal.Parse throw before any write.
                Decimal decCodLicenciaSinRemuneracion = Decimal.Parse(Motor.LeerConfiguracion(6918, "0"));
                Decimal decCodLicenciaComision = Decimal.Parse(Motor.LeerConfiguracion(6919, "0"));

                // Arguments are positional: the value read from key 6919 fills the parameter named
                // codSituacionLaboral, and the one from 6918 fills codVinculacionNovedad. Both
                // sides use NOM_FECHAINI.
                LiberarOcurrencia(modeloBusqueda, decCodLicenciaComision, decCodLicenciaSinRemuneracion, datosPermuta.NOM_FECHAINI, dVinculacionDetnew);
                LiberarOcurrencia(modeloBusquedaPar, decCodLicenciaComision, decCodLicenciaSinRemuneracion, datosPermuta.NOM_FECHAINI, dVinculacionDetnewPer);

                // Keys 6916 and 6917 supply the novelty and labour situation codes stamped on both
                // new records.
                Decimal decCodVinculacionNovedad = Decimal.Parse(Motor.LeerConfiguracion(6916, "0"));
                Decimal decCodSituacionLaboral = Decimal.Parse(Motor.LeerConfiguracion(6917, "0"));

                ProcesarPermuta(modeloBusqueda, modeloBusquedaPar, datosPermuta, decCodVinculacionNovedad, decCodSituacionLaboral, dVinculacionDetnew, dVinculacionDetnewPer);
            }
        }

        /// <summary>
        /// Collects a detail record's occurrence codes and passes them to
        /// OcurrenciaHistoriaPrc.Gestionar, together with the new detail number and the given codes
        /// and start date.
        /// </summary>
        public void LiberarOcurrencia(VinculacionDet_MPP vinculacionDet_MPP, Decimal codSituacionLaboral, Decimal codVinculacionNovedad, DateTime fechaIni, decimal dVinculacionDetnew)
        {
            using (var motorBD = new VinculacionDetBD(Motor))
            {
                Object CodOcurrencia = DBNull.Value;
                // A code whose text Validar.EsNumero rejects, such as an empty text, is sent as
                // DBNull.Value rather than a number.
                if (Validar.EsNumero(vinculacionDet_MPP.CODOCURRENCIA.ToString()))
                    CodOcurrencia = Convert.ToDecimal(vinculacionDet_MPP.CODOCURRENCIA.ToString());

                Object CodOcurrenciaRef = DBNull.Value;
                if (Validar.EsNumero(vinculacionDet_MPP.CODOCURRENCIAREF.ToString()))
                    CodOcurrenciaRef = Convert.ToDecimal(vinculacionDet_MPP.CODOCURRENCIAREF.ToString());

                Object CodOcurrenciaDetalle = DBNull.Value;
                var vinculacionDet = vinculacionDet_MPP.VINCULACIONDET.ToString();
                // The detail's own occurrence is looked up by vinculación and detail number; the
                // result replaces DBNull.Value unless it compares equal to 0.
                if (!String.IsNullOrEmpty(vinculacionDet))
                {
                    var codOcurrencia = motorBD.ObtenerCodOcurrencia(vinculacionDet_MPP.NUMVINCULACION, Convert.ToDecimal(vinculacionDet));
                    if (!codOcurrencia.Equals(0))
                        CodOcurrenciaDetalle = codOcurrencia;
                }

                using (OcurrenciaHistoriaPrc prcOcurrencia = new OcurrenciaHistoriaPrc(Motor))
                {
                    // Old and new values are mixed here: the occurrence codes and
                    // CODNIVELCONTRATACION come from the existing record, while the detail number
                    // is the new one from CalculaVinculacionDet.
                    prcOcurrencia.Gestionar(CodOcurrencia,
                                                  CodOcurrenciaDetalle,
                                                  CodOcurrenciaRef,
                                                  vinculacionDet_MPP.NUMVINCULACION,
                                                  dVinculacionDetnew,
                                                  codSituacionLaboral,
                                                  vinculacionDet_MPP.CODNIVELCONTRATACION,
                                                  codVinculacionNovedad,
                                                  fechaIni,
                                                  DBNull.Value,
                                                  true
                                                  );
                }
            }
        }

        #endregion METODOS PUBLICOS

        /// <summary>
        /// Valida el formulario de permuta.
        /// </summary>
        /// <param name="modelo">Contiene información de la permuta.</param>
        public void ValidarFormulario(Permuta_E modelo)
        {
            // Checks run in order and the first failure throws, so only one of these messages is
            // reported per call. CODNIVELCONTRATACION must be 1 on both sides.
            if (modelo.NOM_CODNIVELCONTRATACION != 1)
                throw new ApplicationException(String.Format("No es posible realizar la premuta, el CODEMPLEADO {0} no se encuentra en propiedad.", modelo.NOM_CODEMPLEADO));
            if (modelo.TER_CODNIVELCONTRATACION != 1)
                throw new ApplicationException(String.Format("No es posible realizar la premuta, el CODEMPLEADO {0} no se encuentra en propiedad.", modelo.TER_CODEMPLEADO));
            // Any non-blank ENCARGO text blocks the permuta; null, empty or whitespace passes.
            if (!String.IsNullOrWhiteSpace(modelo.NOM_ENCARGO))
                throw new ApplicationException(String.Format("No es posible realizar la premuta, el CODEMPLEADO {0} se encuentra en encargo.", modelo.NOM_CODEMPLEADO));
            if (!String.IsNullOrWhiteSpace(modelo.TER_ENCARGO))
                throw new ApplicationException(String.Format("No es posible realizar la premuta, el CODEMPLEADO {0} se encuentra en encargo.", modelo.TER_CODEMPLEADO));

            using (var motorBD = new VinculacionDetBD(Motor))
            {
                // VerificaNoConfirmado must return true for each vinculación; otherwise the
                // message reports an unconfirmed last record.
                if (!motorBD.VerificaNoConfirmado(modelo.NOM_NUMVINCULACION))
                    throw new ApplicationException($"No es posible realizar la premuta, el CODEMPLEADO {modelo.NOM_CODEMPLEADO} tiene el último registro es No Confirmado.");
                if (!motorBD.VerificaNoConfirmado(modelo.TER_NUMVINCULACION))
                    throw new ApplicationException($"No es posible realizar la premuta, el CODEMPLEADO {modelo.TER_CODEMPLEADO} tiene el último registro es No Confirmado.");
            }

            // Unlike the checks above, field mismatches are gathered so that one exception names
            // all of them. For example, a differing cargo and área educativa give "...datos:
            // Cargo, Área educativa."
            var lstErrores = new List<string>();

            if (modelo.NOM_CODNIVELCONTRATACION != modelo.TER_CODNIVELCONTRATACION)
                lstErrores.Add("Nivel de contratación");
            if (modelo.NOM_CODCARGO != modelo.TER_CODCARGO)
                lstErrores.Add("Cargo");
            if (modelo.NOM_CODAREAEDUCATIVA != modelo.TER_CODAREAEDUCATIVA)
                lstErrores.Add("Área educativa");
            if (modelo.NOM_CODAREAEDUCATIVATECNICA != modelo.TER_CODAREAEDUCATIVATECNICA)
                lstErrores.Add("Área educativa técnica");
            if (modelo.NOM_OTRAAREAEDUCATIVATECNICA != modelo.TER_OTRAAREAEDUCATIVATECNICA)
                lstErrores.Add("Otras áreas técnicas");

            if (lstErrores.Count() > 0)
                throw new ApplicationException("No es posible realizar la permuta debido a diferencias en los siguientes datos: " + String.Join(", ", lstErrores) + ".");

            using (var motorBD = new PermutaBD(Motor))
            {
                // Both lookups use NOM_FECHAINI, the same start date that EjecutarPermuta later
                // gives both new records. An existing detail active on that date for either
                // vinculación stops the permuta.
                if (motorBD.ExisteVinculacionDetPermuta(modelo.NOM_NUMVINCULACION, modelo.NOM_FECHAINI))
                    throw new ApplicationException($"El CODEMPLEADO {modelo.NOM_CODEMPLEADO} cuenta con detalle de vinculación activo para la fecha {modelo.NOM_FECHAINI.ToShortDateString()}");
                if (motorBD.ExisteVinculacionDetPermuta(modelo.TER_NUMVINCULACION, modelo.NOM_FECHAINI))
                    throw new ApplicationException($"El CODEMPLEADO {modelo.TER_CODEMPLEADO} cuenta con detalle de vinculación activo para la fecha {modelo.NOM_FECHAINI.ToShortDateString()}");
            }
        }
    }
}
