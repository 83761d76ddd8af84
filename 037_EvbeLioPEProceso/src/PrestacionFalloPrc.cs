using FendaNo.Modelo.PE;
using GestionarFalloViewModel = FendaNo.Modelo.PE.TO.GestionarFalloViewModel_TO;
using LiquidacionFactor_M = FendaNo.Modelo.PE.TO.LiquidacionFactor_M_TO;
using PrestacionFalloEditarViewModel = FendaNo.Modelo.PE.TO.PrestacionFalloEditarViewModel_TO;
using PrestacionFallo_MPE = FendaNo.Modelo.PE.TO.PrestacionFallo_MPE_TO;
using TipoFallo_MPE = FendaNo.Modelo.PE.TO.TipoFallo_MPE_TO;
namespace EvbeLio.PE.Proceso
{
    using System;
    using System.Collections.Generic;
    using EvbeLio.PE.BD;
    using EvbeLio.PE.Modelo;
    using EVROLIN.HG.BD;
    using EVROLIN.HG.Proceso;

    /// <summary>
    /// Clase PrestacionFalloPrc - Proceso
    /// </summary>
    public class PrestacionFalloPrc : BasePrc
    {
        /// <summary>
        /// Objeto de acceso a datos
        /// </summary>
        private PrestacionFalloBD _prestacionFalloBD;

        /// <summary>
        /// Initializes a new instance of the <see cref="PrestacionFalloPrc"/> class
        /// Constructor de la PrestacionFalloPrc
        /// </summary>
        /// <param name="MotorBD">Motor de Base de Datos</param>
        public PrestacionFalloPrc(Motor MotorBD)
            : base(MotorBD)
        {
            // This instance serves only the lookup lists. The other methods open their own
            // short-lived data object on the same Motor.
            this._prestacionFalloBD = new PrestacionFalloBD(this.Motor);
        }

        /// <summary>
        /// Metodo dispose de la PrestacionFalloPrc
        /// </summary>
        /// <param name="disposing">Variable Disposing</param>
        protected override void Dispose(bool disposing)
        {
            // The data object is disposed only on an explicit Dispose. The field is cleared in
            // both cases and the base class is released last.
            if (disposing)
            {
                this._prestacionFalloBD.Dispose();
            }

            this._prestacionFalloBD = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Metodo para seleccionar
        /// </summary>
        /// <param name="codPrestacionEconomica">codigo de la prestacion economica</param>
        /// <returns>retorna objeto del modelo Prestacion fallo</returns>
        public PrestacionFallo_MPE Seleccionar(decimal codPrestacionEconomica)
        {
            // A separate data object is opened and disposed within this call. The returned entity
            // is still used after that disposal.
            using (PrestacionFalloBD prestacionFalloBD = new PrestacionFalloBD(this.Motor))
            {
                return prestacionFalloBD.Seleccionar(codPrestacionEconomica);
            }
        }

        /// <summary>
        /// Metodo para seleccionar los tipos de solicitante
        /// </summary>
        /// <returns>retorna la lista de tipos de solicitante</returns>
        public List<TipoSolicitante_MPE> SeleccionarTipoSolicitante()
        {
            return this._prestacionFalloBD.SeleccionarTipoSolicitante();
        }

        /// <summary>
        /// Metodo para seleccionar los tipos de fallo
        /// </summary>
        /// <returns>retorna la lista de tipos de fallo</returns>
        public List<TipoFallo_MPE> SeleccionarTipoFallo()
        {
            return this._prestacionFalloBD.SeleccionarTipoFallo();
        }

        /// <summary>
        /// Metodo para guardar el registro de la gestión del fallo
        /// </summary>
        /// <param name="gestionaFallo">Datos del fallo gestionados</param>
        public void CrearGestionarFallo(GestionarFalloViewModel gestionaFallo)
        {
            // The whole mapping runs inside this data object's lifetime, and the write is the last
            // step before it is disposed.
            using (PrestacionFalloBD prestacionFalloBD = new PrestacionFalloBD(this.Motor))
            {
                PrestacionFallo_MPE prestacionFallo = new PrestacionFallo_MPE();
                prestacionFallo.CODPRESTACIONECONOMICA = gestionaFallo.CodPrestacionEconomica;
                // Zero means no referenced benefit. In that case the reference column keeps its
                // default instead of storing 0.
                if (gestionaFallo.CodPrestacionEconomicaRef != 0) prestacionFallo.CODPRESTACIONECONOMICAREF = gestionaFallo.CodPrestacionEconomicaRef;
                prestacionFallo.NUMERORADICADO = gestionaFallo.NumRadicacion;
                // The filing date of the request is saved as the compliance request date.
                prestacionFallo.FECHASOLICITUDCUMPLIMIENTO = gestionaFallo.FechaRadicacion;
                prestacionFallo.NUMEROPROCESO = gestionaFallo.NumeroProceso;
                prestacionFallo.FECHAEJECUTORIA = gestionaFallo.FechaEjecutoria;
                prestacionFallo.DECISIONFALLO = gestionaFallo.DecisionFallo;
                prestacionFallo.NOMBRES = gestionaFallo.NombresBenef;
                prestacionFallo.APELLIDOS = gestionaFallo.ApellidosBenef;
                prestacionFallo.TIPOIDENTIF = gestionaFallo.CodTipoIdentifBenef;
                // The conversion happens before the write, so a value that cannot become a decimal
                // throws and nothing is saved.
                prestacionFallo.NUMEROIDENT = Convert.ToDecimal(gestionaFallo.NumeroIdentBenef);
                prestacionFallo.PARENTESCO = gestionaFallo.CodParentescoBenef;
                // DateTime.MinValue means no birth date was entered. The field keeps its default
                // rather than saving the first day of year 1.
                if(gestionaFallo.FechaNacimientoBenef != DateTime.MinValue) prestacionFallo.FECHANACIMIENTO = gestionaFallo.FechaNacimientoBenef;
                // The dependent code is stored in its string form.
                prestacionFallo.DEPENDIENTEECONOMICO = gestionaFallo.CodDependienteEconomicoBenef.ToString();
                prestacionFallo.NOMBRE1APODERADO = gestionaFallo.Nombre1Apoderado;
                prestacionFallo.NOMBRE2APODERADO = gestionaFallo.Nombre2Apoderado;
                prestacionFallo.APELLIDO1APODERADO = gestionaFallo.Apellido1Apoderado;
                prestacionFallo.APELLIDO2APODERADO = gestionaFallo.Apellido2Apoderado;
                prestacionFallo.CODTIPODOCUMENTOAPODERADO = gestionaFallo.CodTipoDocumentoApoderado;
                prestacionFallo.NUMDOCUMENTOAPODERADO = gestionaFallo.NumDocumentoApoderado;
                prestacionFallo.NUMTARJETAPROFESIONALAPODERADO = gestionaFallo.NumeroTarjetaApoderado;
                prestacionFallo.CODTIPOFALLO = gestionaFallo.CodTipoFallo;
                prestacionFalloBD.CrearGestionarFallo(prestacionFallo);
            }
        }

        /// <summary>
        /// Método que consulta si existe o no algun pago no culminado con el mismo numero de proceso
        /// </summary>
        /// <param name="numeroProceso">numero de proceso del fallo</param>
        /// <param name="codEmpleado">codigo de empleado o causante</param>
        /// <param name="codTipoTramite">codigo del tipo de tramite</param>
        /// <returns>retorna true si existe o false si no existe</returns>
        public bool ExisteFalloNumeroProcesoEnCurso(string numeroProceso , decimal codEmpleado, decimal codTipoTramite)
        {
            using (PrestacionFalloBD prestacionFalloBD = new PrestacionFalloBD(this.Motor))
            {
                // Returns true when a payment that is not finished exists for the same case
                // number, employee and procedure type.
                return prestacionFalloBD.ExisteFalloNumeroProcesoEnCurso(numeroProceso , codEmpleado , codTipoTramite);
            }
        }

        /// <summary>
        /// Método para cargar los datos de liquidación de fallo
        /// </summary>
        /// <param name="codPrestacionEconomica">Código de la prestacion economica referencia</param>
        /// <returns>retorna el objeto de tipo PrestacionFalloEditarViewModel</returns>
        public PrestacionFalloEditarViewModel CargarLiquidarFallo(decimal codPrestacionEconomica)
        {
            PrestacionFalloEditarViewModel liquidacionFallo = new PrestacionFalloEditarViewModel();
            liquidacionFallo.CodPrestacionEconomica = codPrestacionEconomica;
            // The liquidation details and the ruling record come from two separate data objects,
            // and each is disposed before the next call.
            liquidacionFallo.LiquidacionFactor = CargarDetalles(codPrestacionEconomica);
            // The case number is taken from the ruling row with the same code. The model carries
            // only that code, the details and this number.
            var falloEncontrado = Seleccionar(codPrestacionEconomica);
            liquidacionFallo.NumeroProceso = falloEncontrado.NUMEROPROCESO;
            return liquidacionFallo;
        }

        /// <summary>
        /// Método que obtiene la lista de los tipos de procesoFallos
        /// </summary>
        /// <param name="codTipoProcesoPadre">Codigo del tipo de proceso padre si es null trae todos los primeros tipos de proces</param>
        /// <returns> retorna la lista de tipos de proceso de fallo </returns>
        public List<TipoProcesoFallo_MPE> ObtenerListaTipoProcesoFallo(decimal? codTipoProcesoPadre)
        {
            using (PrestacionFalloBD prestacionFalloBD = new PrestacionFalloBD(this.Motor))
            {
                // A null parent returns the first-level process types. A value returns the types
                // under that parent.
                return prestacionFalloBD.ObtenerListaTipoProcesoFallo(codTipoProcesoPadre);
            }
        }

        /// <summary>
        /// Método para obtener los datos de liquidaciones de un fallo
        /// </summary>
        /// <param name="codPrestacionEconomica">Codigo de la prestarcion econimica del fallo</param>
        /// <returns>Retorna lista de liquidacionFactor</returns>
        public List<LiquidacionFactor_M> CargarDetalles(decimal codPrestacionEconomica)
        {
            using (PrestacionFalloBD prestacionFalloBD = new PrestacionFalloBD(this.Motor))
            {
                return prestacionFalloBD.CargarDetalles(codPrestacionEconomica);
            }
        }
    }
}
