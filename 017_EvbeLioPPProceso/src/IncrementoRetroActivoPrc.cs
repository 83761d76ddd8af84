/*
 * Applies retroactive changes to the detail rows of an employment link stored in
 * VinculacionDet_TPP, through two workflows that share this instance's fields. In the first, an
 * IniciarValores or IniciarValoresRetroActivos overload stores the target detail values.
 * AplicarRetroActivos then loads the affected rows, validates them and passes each to
 * GenerarRetroActivo, which rewrites the row in place (RetroActivosSinPagos with
 * GenerarCadenaUpdate) or closes it and copies it forward with the targets (RetroActivosConPagos
 * with GenerarCadenaInsert), depending on the latest pay date. In the second, the short
 * IniciarValores overload stores a new cargo, grado and basic salary, and Aplicar sends each
 * loaded row through GenerarIncrementoRetroActivo inside one transaction per link. Each workflow
 * reads only stored fields, so its initializer must run first.
 */
namespace EvbeLio.PP.Proceso
{
    #region Using



    using System;
    using System.Data.OleDb;
    using System.Data;
    using System.Globalization;
    using System.Linq;

    using EVROLIN.HG.BD;
    using EVROLIN.HG.Proceso;
    using EvbeLio.PP.BD;
    using EvbeLio.PP.Proceso;
    using EVROLIN.HG.Comun;

    #endregion Using
    /// <summary>
    /// Holds two separate sets of state: the R-suffixed targets used by the AplicarRetroActivos
    /// path and the plain fields used by the Aplicar path. Nothing resets an instance between runs,
    /// so each initializer overwrites only what it receives and leaves every other field as an
    /// earlier call set it.
    /// </summary>
    public class IncrementoRetroActivoPrc : BasePrc
    {
        #region Constantes
        /// <summary>
        /// Bit mask tested against NovedadTipo in AplicarRetroActivos. With NovedadTipo 3, 3 &amp;
        /// 1 equals 1 and the retroactive novelty record is written. With 2, 2 &amp; 1 is 0 and
        /// that step is skipped.
        /// </summary>
        private const int T_REF_NOVINCREMENTO = 1;

        #endregion Constantes

        #region Atributos
        /// <summary>
        /// Set at the start of RetroActivosConPagos and read by GenerarCadenaInsert to decide
        /// whether a source row that began on or after the increment keeps its own novelty and acto
        /// columns. A direct call to GenerarCadenaInsert sees whatever date the last
        /// RetroActivosConPagos call left here.
        /// </summary>
        private DateTime dFechaIncremento
        {
            get;
            set;
        }

        private bool _esProcesoIncrementoEsquema = false;
        /// <summary>
        /// Only the last IniciarValores overload sets this. When it is true, GenerarCadenaInsert
        /// copies CodVinculacionNovedad and the acto columns from source rows that start on or
        /// after dFechaIncremento, instead of using the stored values.
        /// </summary>
        public bool esProcesoIncrementoEsquema
        {
            get
            {
                return _esProcesoIncrementoEsquema;
            }
            set
            {
                _esProcesoIncrementoEsquema = value;
            }
        }

        /// <summary>
        /// Type flags that ObtenerNovedadTipo returns for dCodVinculacionNovedadR. Every long
        /// initializer refreshes it, and AplicarRetroActivos tests it against T_REF_NOVINCREMENTO.
        /// </summary>
        private int NovedadTipo = 0;

        /// <summary>
        /// Output for callers: the detail number reserved with NuevoVinculacionDet by the last of
        /// the four Retro or Incremento row methods that finished. Each of those four methods
        /// assigns it at its end, whichever branch it took.
        /// </summary>
        public Decimal NuevaVinculacionDet { get; set; }
        /// <summary>
        /// Set by callers. When true, GenerarCadenaUpdate and GenerarCadenaInsert ignore the
        /// EsGradoSuperior result, so a Basico or Grado that differs from the row is written from
        /// the stored target.
        /// </summary>
        public bool bEsProcesoIncrementoPP = false;

        /// <summary>
        /// All database, security, configuration and audit work below goes through the Motor handed
        /// to BasePrc here.
        /// </summary>
        public IncrementoRetroActivoPrc(Motor MotorPrc)
            : base(MotorPrc)
        {
        }

        /// <summary>
        /// Fields of the second workflow, filled by the short IniciarValores overload. Aplicar
        /// reads them, and the increment insert methods also read oObs.
        /// </summary>
        private DateTime dtFechaIncremento;
        private object dtFechaActoAdministrativo;
        private object oNumeroActoAdministrativo;
        private object oCodActoAdministrativo;
        /// <summary>
        /// Link number for the second workflow. Aplicar also uses it, not the row's link number,
        /// for the final pay date lookup, the sequence and the novelty insert.
        /// </summary>
        private decimal dNumVinculacion;
        private decimal dBasicoIncremento;
        private string sCodCargoEmpresa;
        private string sGrado;
        /// <summary>
        /// Holds DBNull.Value when the short initializer received an empty string. It is passed as
        /// the observation of every row that the increment methods insert.
        /// </summary>
        private object oObs;
        private int iCodNovedadVinculacion;

        /// <summary>
        /// Targets of the first workflow, filled by the long initializer overloads.
        /// GenerarCadenaUpdate and GenerarCadenaInsert compare each one with the source row and
        /// write it only where it differs.
        /// </summary>
        private decimal dCodEmpleadoR;
        private decimal dVinculacionDetR;
        private decimal dNumVinculacionR;
        private decimal dCodEsquemaR;
        private decimal dCodNivelContratacionR;
        private decimal dCodFrecuenciaR;
        private decimal dCodDedicacionLaboralR;
        private decimal dBasicoR;
        private decimal dCodTurnoR;
        private decimal dCodSituacionLaboralR;
        private decimal dCodGrupoRiesgoR;
        private decimal dCodVinculacionNovedadR;
        private decimal dCodAreaR;
        private decimal dCodCiudadUbicacionLaboralR;
        private decimal dTipoRegR;
        private decimal dCodVinculacionTipoR;
        private decimal dHorasTrabR;
        /// <summary>
        /// Object-typed targets are nullable columns. DBNull.Value means the column must end up
        /// null, and the builders then write a SQL null instead of a value.
        /// </summary>
        private object oFechaFinR;
        private object oCodEncargoR;
        private object oBasicoEncargoR;
        private object oCodSucursalR;
        private object oRefNumVinculacionR;
        private object oRefVinculacionDetR;
        private object oCodAreaEducativaR;
        private object oCodAreaEducativaTecnicaR;
        private object oObsR;
        private object oRealVinculacionDetR;
        private object oCodNivelEducacionR;
        private object oCodNivelDictaR;
        private object oCodActoAdministrativoR;
        private object oFechaActoAdministrativoR;
        private object oNumeroActoAdministrativoR;
        private object oGradoEncargoR;
        private object oOtraAreaEducativaTecnicaR;
        private object oCodDependenciaEncargoR = null;
        private object oCodCentroCostoEncargoR = null;
        private object oCodOcurrenciaR = null;
        private object oCodOcurrenciaRefR = null;
        private object oCodPosicionR = null;
        private object oVinculacionDetAnt = null;

        private string sCodCargoEmpresaR;
        private string sCodCentroCostoR;
        private string sCodDependenciaR;
        private string sManejaPuntosR;
        private string sUsuarioR;
        private string sGradoR;
        /// <summary>
        /// Text form of the Origen argument. The builders compare it with "5", GenerarCadenaInsert
        /// writes it through Numero into the Origen column and hands it to ValidarCronograma.
        /// </summary>
        private string sOrigen;
        /// <summary>
        /// Retroactive start date. AplicarRetroActivos loads rows from it,
        /// ValidarInformacionVinculacionRetro checks the hire date against it, and its year is
        /// where the salary-recalculation check starts.
        /// </summary>
        private DateTime dtFechaIniR;

        #endregion Atributos

        #region Metodos


        /// <summary>
        /// Fullest initializer of the first workflow. It checks the execute permission, stores
        /// every target including VinculacionDetAnt, and looks up the novelty's type flags. Origen
        /// must not be null, because its ToString is called.
        /// </summary>
        public void IniciarValoresRetroActivos(Decimal CodEmpleado, Decimal VinculacionDet, Decimal NumVinculacion, DateTime FechaIni,
            Object FechaFin, Decimal CodEsquema, string CodCargoEmpresa, Decimal CodNivelContratacion, Decimal CodFrecuencia,
             Decimal CodDedicacionLaboral, string CodCentroCosto, Decimal Basico, Decimal CodTurno, Decimal CodSituacionLaboral,
             Object CodEncargo, Object BasicoEncargo, Decimal CodGrupoRiesgo, Object CodSucursal, String CodDependencia,
            String ManejaPuntos, Decimal CodVinculacionNovedad, Decimal CodArea, Decimal CodCiudadUbicacionLaboral, Decimal TipoReg,
            Object RefNumVinculacion, Decimal RealVinculacionDet, Object RefVinculacionDet, Object CodAreaEducativa, Object CodAreaEducativaTecnica,
            Object CodNivelEducacion, Object CodNivelDicta, Decimal CodVinculacionTipo, Object Obs, Object CodActoAdministrativo,
            Object FechaActoAdministrativo, Object NumeroActoAdministrativo, String Usuario, Decimal HorasTrab, string Grado, 
            Object GradoEncargo, object Origen, Object OtraAreaEducativaTecnica, Object CodDependenciaEncargo, Object CodCentroCostoEncargo,
            Object codOcurrencia, Object codOcurrenciaRef, Object codPosicion, Object VinculacionDetAnt)
        {
            // The permission check runs before any field is stored.
            Motor.Seguridad.Permiso("IncrementoRetroActivo", "E");

            dCodEmpleadoR = CodEmpleado;
            dVinculacionDetR = VinculacionDet;
            dNumVinculacionR = NumVinculacion;

            dCodEsquemaR = CodEsquema;
            dCodNivelContratacionR = CodNivelContratacion;
            dCodFrecuenciaR = CodFrecuencia;
            dCodDedicacionLaboralR = CodDedicacionLaboral;
            dBasicoR = Basico;
            dCodTurnoR = CodTurno;
            dCodSituacionLaboralR = CodSituacionLaboral;
            dCodGrupoRiesgoR = CodGrupoRiesgo;
            dCodVinculacionNovedadR = CodVinculacionNovedad;
            dCodAreaR = CodArea;
            dCodCiudadUbicacionLaboralR = CodCiudadUbicacionLaboral;
            dTipoRegR = TipoReg;
            dCodVinculacionTipoR = CodVinculacionTipo;
            dHorasTrabR = HorasTrab;

            oFechaFinR = FechaFin;
            oCodEncargoR = CodEncargo;
            oBasicoEncargoR = BasicoEncargo;
            oCodSucursalR = CodSucursal;
            oRefNumVinculacionR = RefNumVinculacion;
            oRefVinculacionDetR = RefVinculacionDet;
            oCodAreaEducativaR = CodAreaEducativa;
            oCodAreaEducativaTecnicaR = CodAreaEducativaTecnica;
            oObsR = Obs;
            oRealVinculacionDetR = RealVinculacionDet;
            oCodNivelEducacionR = CodNivelEducacion;
            oCodNivelDictaR = CodNivelDicta;
            oCodActoAdministrativoR = CodActoAdministrativo;
            oFechaActoAdministrativoR = FechaActoAdministrativo;
            oNumeroActoAdministrativoR = NumeroActoAdministrativo;
            oGradoEncargoR = GradoEncargo;

            sCodCargoEmpresaR = CodCargoEmpresa;
            sCodCentroCostoR = CodCentroCosto;
            sCodDependenciaR = CodDependencia;
            sManejaPuntosR = ManejaPuntos;
            sUsuarioR = Usuario;
            sGradoR = Grado;
            dtFechaIniR = FechaIni;
            oOtraAreaEducativaTecnicaR = OtraAreaEducativaTecnica;
            oCodDependenciaEncargoR = CodDependenciaEncargo;
            oCodCentroCostoEncargoR = CodCentroCostoEncargo;
            oCodOcurrenciaR = codOcurrencia;
            oCodOcurrenciaRefR = codOcurrenciaRef;
            oCodPosicionR = codPosicion;
            oVinculacionDetAnt = VinculacionDetAnt;
            // ToString on a null Origen throws NullReferenceException, and by then the fields
            // above are already overwritten.
            sOrigen  = Origen.ToString();

            // The lookup reads dCodVinculacionNovedadR, so it must stay after that assignment.
            // Doing it here lets AplicarRetroActivos test the flags without another query.
            using (ClasesGeneralesBD cl = new ClasesGeneralesBD(Motor))
            {
                NovedadTipo = cl.ObtenerNovedadTipo(dCodVinculacionNovedadR);
            }
        }


        /// <summary>
        /// Works like IniciarValoresRetroActivos, but runs no permission check and takes neither
        /// OtraAreaEducativaTecnica nor VinculacionDetAnt. oOtraAreaEducativaTecnicaR therefore
        /// keeps the value an earlier call stored, or its initial null.
        /// </summary>
        public void IniciarValores(Decimal CodEmpleado, Decimal VinculacionDet, Decimal NumVinculacion, DateTime FechaIni, 
            Object FechaFin, Decimal CodEsquema, string CodCargoEmpresa, Decimal CodNivelContratacion, Decimal CodFrecuencia, 
            Decimal CodDedicacionLaboral, string CodCentroCosto, Decimal Basico, Decimal CodTurno, Decimal CodSituacionLaboral,
            Object CodEncargo, Object BasicoEncargo, Decimal CodGrupoRiesgo, Object CodSucursal, String CodDependencia,
             String ManejaPuntos, Decimal CodVinculacionNovedad, Decimal CodArea, Decimal CodCiudadUbicacionLaboral, Decimal TipoReg,
             Object RefNumVinculacion, Decimal RealVinculacionDet, Object RefVinculacionDet, Object CodAreaEducativa, Object CodAreaEducativaTecnica,
             Object CodNivelEducacion, Object CodNivelDicta, Decimal CodVinculacionTipo, Object Obs, Object CodActoAdministrativo,
             Object FechaActoAdministrativo, Object NumeroActoAdministrativo, String Usuario, Decimal HorasTrab,string Grado, Object GradoEncargo,
             Object Origen, Object CodDependenciaEncargo, Object CodCentroCostoEncargo, Object codOcurrencia, Object codOcurrenciaRef, Object codPosicion)
        {
            dCodEmpleadoR = CodEmpleado;
            dVinculacionDetR = VinculacionDet;
            dNumVinculacionR = NumVinculacion;

            dCodEsquemaR = CodEsquema;
            dCodNivelContratacionR = CodNivelContratacion;
            dCodFrecuenciaR = CodFrecuencia;
            dCodDedicacionLaboralR = CodDedicacionLaboral;
            dBasicoR = Basico;
            dCodTurnoR = CodTurno;
            dCodSituacionLaboralR = CodSituacionLaboral;
            dCodGrupoRiesgoR = CodGrupoRiesgo;
            dCodVinculacionNovedadR = CodVinculacionNovedad;
            dCodAreaR = CodArea;
            dCodCiudadUbicacionLaboralR = CodCiudadUbicacionLaboral;
            dTipoRegR = TipoReg;
            dCodVinculacionTipoR = CodVinculacionTipo;
            dHorasTrabR = HorasTrab;

            oFechaFinR = FechaFin;
            oCodEncargoR = CodEncargo;
            oBasicoEncargoR = BasicoEncargo;
            oCodSucursalR = CodSucursal;
            oRefNumVinculacionR = RefNumVinculacion;
            oRefVinculacionDetR = RefVinculacionDet;
            oCodAreaEducativaR = CodAreaEducativa;
            oCodAreaEducativaTecnicaR = CodAreaEducativaTecnica;
            oObsR = Obs;
            oRealVinculacionDetR = RealVinculacionDet;
            oCodNivelEducacionR = CodNivelEducacion;
            oCodNivelDictaR = CodNivelDicta;
            oCodActoAdministrativoR = CodActoAdministrativo;
            oFechaActoAdministrativoR = FechaActoAdministrativo;
            oNumeroActoAdministrativoR = NumeroActoAdministrativo;
            oGradoEncargoR = GradoEncargo;

            sCodCargoEmpresaR = CodCargoEmpresa;
            sCodCentroCostoR = CodCentroCosto;
            sCodDependenciaR = CodDependencia;
            sManejaPuntosR = ManejaPuntos;
            sUsuarioR = Usuario;
            sGradoR = Grado;
            dtFechaIniR = FechaIni;
            oCodDependenciaEncargoR = CodDependenciaEncargo;
            oCodCentroCostoEncargoR = CodCentroCostoEncargo;
            oCodOcurrenciaR = codOcurrencia;
            oCodOcurrenciaRefR = codOcurrenciaRef;
            oCodPosicionR = codPosicion;
            sOrigen = Origen.ToString();

            using (ClasesGeneralesBD cl = new ClasesGeneralesBD(Motor))
            {
                NovedadTipo = cl.ObtenerNovedadTipo(dCodVinculacionNovedadR);
            }
        }


        /// <summary>
        /// Variant that also takes OtraAreaEducativaTecnica and esIncrementoEsquema, which defaults
        /// to false. It runs no permission check, and every call overwrites
        /// esProcesoIncrementoEsquema, so a call without the flag turns the esquema mode off.
        /// </summary>
        public void IniciarValores(Decimal CodEmpleado, Decimal VinculacionDet, Decimal NumVinculacion, DateTime FechaIni,
            Object FechaFin, Decimal CodEsquema, string CodCargoEmpresa, Decimal CodNivelContratacion, 
            Decimal CodFrecuencia, Decimal CodDedicacionLaboral, string CodCentroCosto, Decimal Basico, 
            Decimal CodTurno, Decimal CodSituacionLaboral, Object CodEncargo, Object BasicoEncargo, Decimal CodGrupoRiesgo, 
            Object CodSucursal, String CodDependencia,String ManejaPuntos, Decimal CodVinculacionNovedad, 
            Decimal CodArea, Decimal CodCiudadUbicacionLaboral, Decimal TipoReg, Object RefNumVinculacion, 
            Decimal RealVinculacionDet, Object RefVinculacionDet, Object CodAreaEducativa, Object CodAreaEducativaTecnica, 
            Object CodNivelEducacion, Object CodNivelDicta, Decimal CodVinculacionTipo, Object Obs, 
            Object CodActoAdministrativo, Object FechaActoAdministrativo, Object NumeroActoAdministrativo, 
            String Usuario, Decimal HorasTrab,string Grado, Object GradoEncargo, Object Origen, 
            Object OtraAreaEducativaTecnica, Object CodDependenciaEncargo, Object CodCentroCostoEncargo,
            Object codOcurrencia, Object codOcurrenciaRef, Object codPosicion,bool esIncrementoEsquema = false)
        {
            dCodEmpleadoR = CodEmpleado;
            dVinculacionDetR = VinculacionDet;
            dNumVinculacionR = NumVinculacion;

            dCodEsquemaR = CodEsquema;
            dCodNivelContratacionR = CodNivelContratacion;
            dCodFrecuenciaR = CodFrecuencia;
            dCodDedicacionLaboralR = CodDedicacionLaboral;
            dBasicoR = Basico;
            dCodTurnoR = CodTurno;
            dCodSituacionLaboralR = CodSituacionLaboral;
            dCodGrupoRiesgoR = CodGrupoRiesgo;
            dCodVinculacionNovedadR = CodVinculacionNovedad;
            dCodAreaR = CodArea;
            dCodCiudadUbicacionLaboralR = CodCiudadUbicacionLaboral;
            dTipoRegR = TipoReg;
            dCodVinculacionTipoR = CodVinculacionTipo;
            dHorasTrabR = HorasTrab;

            oFechaFinR = FechaFin;
            oCodEncargoR = CodEncargo;
            oBasicoEncargoR = BasicoEncargo;
            oCodSucursalR = CodSucursal;
            oRefNumVinculacionR = RefNumVinculacion;
            oRefVinculacionDetR = RefVinculacionDet;
            oCodAreaEducativaR = CodAreaEducativa;
            oCodAreaEducativaTecnicaR = CodAreaEducativaTecnica;
            oObsR = Obs;
            oRealVinculacionDetR = RealVinculacionDet;
            oCodNivelEducacionR = CodNivelEducacion;
            oCodNivelDictaR = CodNivelDicta;
            oCodActoAdministrativoR = CodActoAdministrativo;
            oFechaActoAdministrativoR = FechaActoAdministrativo;
            oNumeroActoAdministrativoR = NumeroActoAdministrativo;
            oGradoEncargoR = GradoEncargo;

            sCodCargoEmpresaR = CodCargoEmpresa;
            sCodCentroCostoR = CodCentroCosto;
            sCodDependenciaR = CodDependencia;
            sManejaPuntosR = ManejaPuntos;
            sUsuarioR = Usuario;
            sGradoR = Grado;
            dtFechaIniR = FechaIni;
            oOtraAreaEducativaTecnicaR = OtraAreaEducativaTecnica;
            oCodDependenciaEncargoR = CodDependenciaEncargo;
            oCodCentroCostoEncargoR = CodCentroCostoEncargo;
            oCodOcurrenciaR = codOcurrencia;
            oCodOcurrenciaRefR = codOcurrenciaRef;
            oCodPosicionR = codPosicion;
            // Feeds bDatosDelRegistro in GenerarCadenaInsert.
            esProcesoIncrementoEsquema = esIncrementoEsquema;
            sOrigen = Origen.ToString();

            using (ClasesGeneralesBD cl = new ClasesGeneralesBD(Motor))
            {
                NovedadTipo = cl.ObtenerNovedadTipo(dCodVinculacionNovedadR);
            }
        }


        /// <summary>
        /// Applies the stored targets to every detail row that CargarVinculacionesRetroActivo
        /// returns for dNumVinculacionR from dtFechaIniR, then records or updates the link's
        /// retroactive novelty. Failures surface as ApplicationException. No transaction is opened
        /// here, so rows changed before a failure stay as the caller's transaction handling leaves
        /// them.
        /// </summary>
        public void AplicarRetroActivos()
        {
            decimal dSecuencia;
            object _FechaPago;
            int dCantReg = 0;
            int dCantRegD = 0;
            decimal dNumVinculacion = 0;
            decimal dVinculacionDetActual;
            object FechaFinAnt;
            string sCadena = "";
            // Year of the last salary lookup. It starts at the retroactive start's year, and the
            // loop compares each row's start year with it.
            string sAnio = dtFechaIniR.Year.ToString();
            decimal dBasico = 0;

            using (ProcesosBD oPrmBD = new ProcesosBD(Motor))
            {
                using (ClasesGeneralesBD ocgbd = new ClasesGeneralesBD(Motor))
                {

                    // Fills the rows read below through both TablaIncrementoRetroActivo and
                    // dsProcesos.IncrementoRetroActivo.
                    oPrmBD.CargarVinculacionesRetroActivo(dtFechaIniR, dNumVinculacionR, oCodActoAdministrativoR, oNumeroActoAdministrativoR);
                    dCantReg = 0;
                    dCantRegD = oPrmBD.TablaIncrementoRetroActivo.Rows.Count;

                    // Keeps the first loaded row's link number for the pay-date lookup after the
                    // loop. With no rows it stays 0.
                    if (dCantRegD > 0)
                        dNumVinculacion = oPrmBD.dsProcesos.IncrementoRetroActivo[0].NumVinculacion;

                    // Validation uses the stored link, not the loaded rows, and runs even when
                    // nothing was loaded, so its errors come before the no-rows error thrown after
                    // the loop.
                    ValidarInformacionVinculacionRetro(dNumVinculacionR, dtFechaIniR.ToShortDateString());

                    foreach (ProcesosDs.IncrementoRetroActivoRow f in oPrmBD.TablaIncrementoRetroActivo)
                    {
                        dCantReg++;

                        // A row that ends before it starts aborts the whole run. Open-ended rows
                        // with a null FechaFin are not checked.
                        if (!f.IsFechaFinNull())
                            if (f.FechaFin < f.FechaIni)
                                throw new ApplicationException("Error,En Registro de Vinculacion Detalle, FechaInicial > Fecha Final. NumVinculacion=" + f.NumVinculacion.ToString()
                                    + " VinculacionDet=" + f.VinculacionDet.ToString());

                        // Active detail number of the row's link. The callees of
                        // GenerarRetroActivo compare it with the row's own number to choose
                        // between the current-row and older-row branches.
                        dVinculacionDetActual = oPrmBD.BuscarVinculacionDetActual(f.NumVinculacion);


                        // A null end date travels as DBNull.Value, so the insert builder writes a
                        // SQL null for it.
                        if (!f.IsFechaFinNull())
                            FechaFinAnt = f.FechaFin;
                        else
                            FechaFinAnt = DBNull.Value;

                        // Unless setting 6425 is "S", which is its default, a row that starts
                        // after the retroactive start and in a different year from the last lookup
                        // gets the basic for the stored cargo and grado on its own start date.
                        // Example: with a start in year Y and rows starting in Y, Y+1 and Y+1,
                        // only the first Y+1 row triggers a lookup. sAnio then becomes Y+1, and
                        // the later row reuses the recalculated dBasicoR.
                        if (!(Motor.LeerConfiguracion(6425, "S") == "S") && sAnio != f.FechaIni.Year.ToString() && f.FechaIni > dtFechaIniR)
                        {
                            //Se obtiene el basico segun el año de la fecha de incremento
                            dBasico = oPrmBD.CalculaSalario(sCodCargoEmpresaR, sGradoR, f.FechaIni.ToShortDateString());
                            // A zero result aborts the run, and the message names the cargo, grado
                            // and date that were looked up.
                            if (dBasico.Equals(0))
                                throw new ApplicationException(String.Format("Error. No se encuentra basico para cargo {0} y grado {1} en fecha {2}",
                                    sCodCargoEmpresaR, sGradoR, f.FechaIni.ToShortDateString()));

                            // Overwrites the stored target, so this row and every later row in the
                            // loop get the recalculated basic.
                            dBasicoR = dBasico;

                            // The encargo basic is recalculated only when an encargo cargo is
                            // stored, using that cargo and GradoEncargo on the same date. A zero
                            // result aborts the run in the same way.
                            if (oCodEncargoR != DBNull.Value)
                            {
                                dBasico = oPrmBD.CalculaSalario(oCodEncargoR.ToString(), oGradoEncargoR.ToString(), f.FechaIni.ToShortDateString());
                                if (dBasico.Equals(0))
                                    throw new ApplicationException(String.Format("Error. No se encuentra basicoEncargo para cargo {0} y grado {1} en fecha {2}",
                                        oCodEncargoR.ToString(), oGradoEncargoR.ToString(), f.FechaIni.ToShortDateString()));

                                oBasicoEncargoR = dBasico;
                            }

                            // The year is recorded only after the lookups succeed, so later rows
                            // of the same year skip the query.
                            sAnio = f.FechaIni.Year.ToString();
                        }

                        // Audit text holding the stored start, novelty, basic and acto values. It
                        // is written per row, after GenerarRetroActivo returns.
                        sCadena = String.Format("FechaIni={0} CodVinculacionNovedad={1} Basico={2} CodActoAdministrativo={3} FechaActoAdministrativo={4} NumeroActoadministrativo={5}",
                            dtFechaIniR, dCodVinculacionNovedadR, dBasicoR, oCodActoAdministrativoR, oFechaActoAdministrativoR, oNumeroActoAdministrativoR);

                        // dtFechaIniR goes in as the retroactive date. GenerarRetroActivo chooses
                        // between the in-place and split paths for this row.
                        GenerarRetroActivo(f.NumVinculacion, f.VinculacionDet, f.FechaIni, FechaFinAnt, dVinculacionDetActual, dtFechaIniR);
                        Motor.Auditoria.Pista(dNumVinculacionR, "PP", "NovedadPlantaAtrazada", "E", sCadena);
                    }

                    // Checked only after the loop, so it fires when the load returned no rows and
                    // the validation above passed.
                    if (dCantRegD == 0)
                        throw new ApplicationException("Incremento Retroactivo  no efectuado. No carga registros para aplicar novedad Tardia");

                    // Latest pay date of payment types "1, 4" for the first loaded link. Without
                    // one the run ends with an error, after the detail rows have already been
                    // rewritten.
                    _FechaPago = oPrmBD.ObtenerMaxFechaPago(dNumVinculacion, "1, 4");

                    if (!_FechaPago.Equals(DBNull.Value))
                    {
                        // Only novelties whose type carries the T_REF_NOVINCREMENTO bit get a
                        // retroactive novelty record.
                        if ((NovedadTipo & T_REF_NOVINCREMENTO) == T_REF_NOVINCREMENTO)
                        {
                            // Pending ("P") entries for this start date are deleted first, before
                            // a record is updated or inserted below.
                            oPrmBD.BorrarNovIncrementoRetro(dNumVinculacionR, dtFechaIniR, "P");

                            // The next NovRetroActivo_TCL sequence within the link is drawn before
                            // branching, because each of the three paths below passes it on.
                            dSecuencia = Motor.SecuenciaCodigo("NovRetroActivo_TCL", "NumVinculacion", "SecuenciaNovRetroActivo", dNumVinculacion);

                            // Three cases are checked in order. If Validaretroant holds, the
                            // record found through ObtenerFechaAntRetro is updated. Otherwise, if
                            // Validaretroant2 holds for the start and pay dates,
                            // ActualizarNovRetroActivo2 runs. Otherwise a new pending record is
                            // inserted from the start date to the pay date.
                            if (oPrmBD.Validaretroant(dNumVinculacionR, dtFechaIniR))
                            {
                                oPrmBD.ActualizarNovRetroActivo(dNumVinculacionR, oPrmBD.ObtenerFechaAntRetro(dNumVinculacionR, dtFechaIniR),
                                    (DateTime)_FechaPago, dSecuencia, oCodActoAdministrativoR, oFechaActoAdministrativoR, oNumeroActoAdministrativoR);
                            }
                            else if (oPrmBD.Validaretroant2(dNumVinculacionR, dtFechaIniR, (DateTime)_FechaPago))
                            {
                                oPrmBD.ActualizarNovRetroActivo2(dNumVinculacionR, dtFechaIniR, (DateTime)_FechaPago, dSecuencia, oCodActoAdministrativoR, oFechaActoAdministrativoR, oNumeroActoAdministrativoR);
                            }
                            else
                            {
                                oPrmBD.InsertarNovIncrementoRetro(dNumVinculacionR, dSecuencia, dtFechaIniR, (DateTime)_FechaPago, DBNull.Value, oCodActoAdministrativoR,
                                    oFechaActoAdministrativoR, oNumeroActoAdministrativoR, "P");
                            }
                        }
                    }
                    else
                    {
                        throw new ApplicationException("No existe fecha de pago reciente.");
                    }

                }
            }
        }

        /// <summary>
        /// Chooses how one detail row takes the retroactive values by comparing its start with the
        /// link's latest pay date of types "1, 4". A row starting after that date has never been
        /// paid and is rewritten in place. Any other row is split, using the latest pay date of
        /// that detail row itself.
        /// </summary>
        public void GenerarRetroActivo(decimal Numvinculacion, decimal VinculacionDet, DateTime FechaIni, object FechaFin, decimal VinculacionDetActual,
    DateTime FechaRetroActivo)
        {
            object oFechaIni;

            using (ProcesosBD oPrmBD = new ProcesosBD(Motor))
            {

                // Link-wide latest pay date, used only to choose the path.
                oFechaIni = oPrmBD.ObtenerMaxFechaPago(Numvinculacion, "1, 4");

                if (oFechaIni == DBNull.Value)
                {
                    // Fallback when nothing has been paid: the start date of this detail row's pay
                    // frequency. If that is missing too, the run aborts.
                    oFechaIni = oPrmBD.FechaIniFrecuencia_TCL(oPrmBD.ObtenerCodFrecuencia(Numvinculacion, VinculacionDet));
                    if (oFechaIni == DBNull.Value)
                        throw new ApplicationException("Error. No se pudo obtener Fecha de Pago o  frecuencia de Pago");

                    // Parsed from its text and moved back one day, so a row that starts exactly on
                    // the frequency start compares as later and takes the in-place path. Example:
                    // a frequency starting on the 1st of a month gives the last day of the
                    // previous month.
                    oFechaIni = DateTime.Parse(oFechaIni.ToString()).AddDays(-1);
                }

                // The comparison is strict, so a row starting on the pay date itself counts as
                // paid and is split.
                if (FechaIni > (DateTime)oFechaIni)
                    RetroActivosSinPagos(Numvinculacion, VinculacionDet, VinculacionDetActual, oFechaIni, FechaIni, FechaFin, FechaRetroActivo);
                else
                {
                    // The split path uses this detail row's own latest pay date. That date is
                    // DBNull.Value when the row was never paid, and RetroActivosConPagos has
                    // branches for that case.
                    oFechaIni = oPrmBD.ObtenerMaxFechaPagoRegDet(Numvinculacion, VinculacionDet, "1, 4");
                    RetroActivosConPagos(Numvinculacion, VinculacionDet, VinculacionDetActual, oFechaIni, FechaIni, FechaFin, FechaRetroActivo);
                }
            }
        }

        /// <summary>
        /// Solo se usa en procesos compartidos.
        /// </summary>
        /// <param name="Numvinculacion"></param>
        /// <param name="VinculacionDet"></param>
        /// <param name="FechaIni"></param>
        /// <param name="FechaFin"></param>
        /// <param name="VinculacionDetActual"></param>
        /// <param name="FechaRetroActivo"></param>
        public void GenerarRetroActivoCompartida(decimal Numvinculacion, decimal VinculacionDet, DateTime FechaIni, object FechaFin, decimal VinculacionDetActual,
DateTime FechaRetroActivo)
        {
            object oFechaIni;

            using (ProcesosBD oPrmBD = new ProcesosBD(Motor))
            {

                oFechaIni = oPrmBD.ObtenerMaxFechaPago(Numvinculacion, "1, 4");

                if (oFechaIni == DBNull.Value)
                {
                    oFechaIni = oPrmBD.FechaIniFrecuencia_TCL(oPrmBD.ObtenerCodFrecuencia(Numvinculacion, VinculacionDet));
                    if (oFechaIni == DBNull.Value)
                        throw new ApplicationException("Error. No se pudo obtener Fecha de Pago o  frecuencia de Pago");

                    oFechaIni = DateTime.Parse(oFechaIni.ToString()).AddDays(-1);
                }

                // Unlike GenerarRetroActivo there is no in-place branch, so every row is split.
                // The date passed is the link-wide pay date, or the frequency start minus one day,
                // not the detail row's own pay date.
                RetroActivosConPagos(Numvinculacion, VinculacionDet, VinculacionDetActual, oFechaIni, FechaIni, FechaFin, FechaRetroActivo);
            }
        }

        /// <summary>
        /// Splits a row that has been paid. It inserts a copy carrying the targets through
        /// GenerarCadenaInsert, closes the source row with CerrarVinculacionDet, and writes an
        /// insert audit of the new row. The current active row and older rows get different end
        /// dates, liquidation dates and TipoReg, as the branches below show.
        /// </summary>
        public void RetroActivosConPagos(Decimal NumVinculacion, Decimal VinculacionDet, Decimal VinculacionDetActual, object FechaPago, DateTime FechaIni,
                    Object FechaFin, DateTime FechaIncremento)
        {
            // Must be set before GenerarCadenaInsert runs, because that method reads it to work
            // out bDatosDelRegistro.
            dFechaIncremento = FechaIncremento;
            decimal dVinculacionDet;
            object _FechaFin;
            DateTime FechaIniNov;
            object _FechaIniLiq;
            // Defaults to the column name itself. GenerarCadenaInsert appends it raw into its
            // INSERT ... SELECT, so the copy keeps the source row's CodVinculacionNovedad unless a
            // branch below replaces it with the stored code.
            string CodVinculacionNovedad = "CodVinculacionNovedad";
            bool bEsNovedadPlanta = false;

            using (ProcesosBD _ProcBD = new ProcesosBD(Motor))
            {

                using (VinculacionDetBD _VinculacionDetBD = new VinculacionDetBD(Motor))
                {

                    // New detail number reserved before branching. It becomes the inserted row's
                    // VinculacionDet and is exposed through NuevaVinculacionDet.
                    dVinculacionDet = _ProcBD.NuevoVinculacionDet(NumVinculacion);

                    if (VinculacionDetActual == VinculacionDet)
                    {
                        // Liquidation of the new row starts the day after the given pay date. With
                        // no pay date it stays DBNull, and GenerarCadenaInsert then derives it
                        // from the frequency.
                        if (FechaPago == DBNull.Value)
                            _FechaIniLiq = DBNull.Value;
                        else
                            _FechaIniLiq = DateTime.Parse(FechaPago.ToString()).AddDays(1);

                        decimal dTipoReg;
                        // The new row's TipoReg follows the link state: 1 when VinculacionEstado
                        // returns 2, otherwise 2.
                        if (_ProcBD.VinculacionEstado(NumVinculacion) == 2)
                            dTipoReg = 1;
                        else
                            dTipoReg = 2;

                        // Increment on or before the row's start: the whole row falls under the
                        // new values, so the copy keeps the row's own start and end.
                        if (FechaIncremento <= FechaIni)
                        {
                            _FechaFin = FechaFin;

                            // A planta novelty or an exact date match marks the copy as the
                            // increment record. It then takes the stored novelty code, and
                            // GenerarCadenaInsert writes the stored observation and acto values.
                            // Otherwise those columns are copied from the source row. The start
                            // date is the same in both branches.
                            if (_ProcBD.EsNovedadPlanta(NumVinculacion, VinculacionDet, 1) || FechaIncremento == FechaIni)
                            {
                                bEsNovedadPlanta = true;
                                FechaIniNov = FechaIni;
                                CodVinculacionNovedad = dCodVinculacionNovedadR.ToString();
                            }
                            else
                                FechaIniNov = FechaIni;

                            GenerarCadenaInsert(NumVinculacion, VinculacionDet, dVinculacionDet, FechaIniNov.ToShortDateString(), _FechaFin,
                                    CodVinculacionNovedad, dTipoReg, _FechaIniLiq, bEsNovedadPlanta);
                            // The copy is inserted while the source row still holds its original
                            // values. The source is then closed with its own end date and the new
                            // liquidation start.
                            _ProcBD.CerrarVinculacionDet(NumVinculacion, VinculacionDet, _FechaFin, _FechaIniLiq);
                            // BorrarEnTiempoVinculacionDetHistorico runs only in the branches
                            // where the copy takes over the row's whole period.
                            _ProcBD.BorrarEnTiempoVinculacionDetHistorico(NumVinculacion, VinculacionDet);
                        }
                        else
                        {
                            // Increment inside the row: the copy starts on FechaIncremento with
                            // the stored novelty code, and the source keeps the days before it.
                            // Example: for an increment on the 15th, the source ends on the 14th.
                            CodVinculacionNovedad = dCodVinculacionNovedadR.ToString();
                            _FechaFin = FechaIncremento.AddDays(-1);

                            // The pay date is read again here for the whole link, replacing the
                            // argument, and the liquidation start is recomputed from it.
                            FechaPago = _ProcBD.ObtenerMaxFechaPago(NumVinculacion, "1, 4");

                            if (FechaPago != DBNull.Value)
                                _FechaIniLiq = DateTime.Parse(FechaPago.ToString()).AddDays(1);
                            else
                                _FechaIniLiq = DBNull.Value;

                            bEsNovedadPlanta = true;
                            GenerarCadenaInsert(NumVinculacion, VinculacionDet, dVinculacionDet, FechaIncremento.ToShortDateString(), FechaFin,
                                CodVinculacionNovedad, dTipoReg, _FechaIniLiq, bEsNovedadPlanta);

                            _ProcBD.CerrarVinculacionDet(NumVinculacion, VinculacionDet, _FechaFin, _FechaIniLiq);
                        }
                    }
                    else
                    {
                        // Older, non-current row. Its end comes from the pay date when there is
                        // one, otherwise from the next detail row's start minus one day. Example:
                        // a next row starting on the 10th closes this one on the 9th. With no next
                        // row the run aborts.
                        if (FechaPago == DBNull.Value)
                        {
                            _FechaFin = _ProcBD.FechaIniSigRegVinculacionDet(NumVinculacion, FechaIni.ToShortDateString());
                            if (_FechaFin == DBNull.Value)
                                throw new ApplicationException("ERROR. No se pudo obtener la FechaFin en el segmento de RetroActivos con pagos");

                            _FechaFin = DateTime.Parse(_FechaFin.ToString()).AddDays(-1);

                        }
                        else
                            _FechaFin = FechaPago;

                        if (FechaIncremento <= FechaIni)
                        {
                            if (_ProcBD.EsNovedadPlanta(NumVinculacion, VinculacionDet, 1) || FechaIncremento == FechaIni)
                            {
                                FechaIniNov = FechaIni;
                                bEsNovedadPlanta = true;
                                CodVinculacionNovedad = dCodVinculacionNovedadR.ToString();
                            }
                            else
                                FechaIniNov = FechaIni;

                            // Copies of older rows always get TipoReg 1 and a null FechaIniLiq, so
                            // GenerarCadenaInsert computes their liquidation start from the
                            // frequency. The copy keeps the row's original FechaFin.
                            GenerarCadenaInsert(NumVinculacion, VinculacionDet, dVinculacionDet, FechaIniNov.ToShortDateString(), FechaFin,
                                    CodVinculacionNovedad, 1, DBNull.Value, bEsNovedadPlanta);
                            // The source is closed at the pay-derived end, which is passed for
                            // both of the closing dates.
                            _ProcBD.CerrarVinculacionDet(NumVinculacion, VinculacionDet, _FechaFin, _FechaFin);
                            _ProcBD.BorrarEnTiempoVinculacionDetHistorico(NumVinculacion, VinculacionDet);
                        }
                        else
                        {
                            // Increment inside an older row: the copy begins on the increment date
                            // with the stored novelty, and the source ends the day before the
                            // increment.
                            bEsNovedadPlanta = true;
                            CodVinculacionNovedad = dCodVinculacionNovedadR.ToString();
                            GenerarCadenaInsert(NumVinculacion, VinculacionDet, dVinculacionDet, FechaIncremento.ToShortDateString(), FechaFin,
                                                CodVinculacionNovedad, 1, DBNull.Value, bEsNovedadPlanta);
                            _ProcBD.CerrarVinculacionDet(NumVinculacion, VinculacionDet, FechaIncremento.AddDays(-1), _FechaFin);
                        }
                    }

                    // Reads the new row back to audit it as an insert. An empty serialization
                    // skips the audit entry.
                    _VinculacionDetBD.Seleccionar(NumVinculacion, dVinculacionDet, true);
                    string datoJson = Motor.Auditoria.SerializarJson(_VinculacionDetBD.DataSource);
                    if (!string.IsNullOrEmpty(datoJson))
                        Motor.Auditoria.Pista("PP", "VinculacionDet", "I", datoJson);
                    NuevaVinculacionDet = dVinculacionDet;
                }
            }
        }
        

        /// <summary>
        /// Rewrites an unpaid row in place when the increment falls on or before the row's start.
        /// It runs the statement from GenerarCadenaUpdate and audits the before and after images.
        /// For both the current row and older rows, an increment later than the row's start leaves
        /// the database unchanged here.
        /// </summary>
        public void RetroActivosSinPagos(Decimal NumVinculacion, Decimal VinculacionDet, Decimal VinculacionDetActual, object FechaPago, DateTime FechaIni,
            Object FechaFin, DateTime FechaIncremento)
        {
            decimal dVinculacionDet;
            DateTime _FechaIni;
            DateTime _FechaFin;

            using (ProcesosBD _ProcBD = new ProcesosBD(Motor))
            {

                using (VinculacionDetBD _VinculacionDetBD = new VinculacionDetBD(Motor))
                {

                    dVinculacionDet = _ProcBD.NuevoVinculacionDet(NumVinculacion);

                    if (VinculacionDetActual == VinculacionDet)
                    {
                        if (FechaIncremento <= FechaIni)
                        {
                            _FechaIni = FechaIni;
                            _FechaFin = FechaIni;

                            // The snapshot is taken before the update, so the audit entry carries
                            // both the old and the new image.
                            _VinculacionDetBD.Seleccionar(NumVinculacion, VinculacionDet, true);
                            string datolog = Motor.Auditoria.SerializarJson(_VinculacionDetBD.DataSource);

                            // Runs as raw SQL text built from the stored targets. Only columns
                            // that differ are changed.
                            _ProcBD.EjecutarQuery(GenerarCadenaUpdate(NumVinculacion, VinculacionDet));
                            // Selected again so that the second serialization shows the updated
                            // row.
                            _VinculacionDetBD.Seleccionar(NumVinculacion, VinculacionDet, true);
                            string datoJson = Motor.Auditoria.SerializarJson(_VinculacionDetBD.DataSource);
                            if (!string.IsNullOrEmpty(datoJson))
                                Motor.Auditoria.Pista("PP", "VinculacionDet", "U", datoJson, datolog);
                        }
                        else
                        {
                            _FechaIni = FechaIncremento.AddDays(-1);
                            _FechaFin = FechaIncremento.AddDays(-1);
                        }
                    }
                    else
                    {
                        if (FechaIncremento <= FechaIni)
                        {
                            // Snapshot of the older row before its in-place update, used as the
                            // previous image in the audit.
                            _VinculacionDetBD.Seleccionar(NumVinculacion, VinculacionDet, true);
                            string datolog = Motor.Auditoria.SerializarJson(_VinculacionDetBD.DataSource);

                            _ProcBD.EjecutarQuery(GenerarCadenaUpdate(NumVinculacion, VinculacionDet));
                            string datoJson = Motor.Auditoria.SerializarJson(_VinculacionDetBD.DataSource);
                            if (!string.IsNullOrEmpty(datoJson))
                                Motor.Auditoria.Pista("PP", "VinculacionDet", "U", datoJson, datolog);
                        }
                    }
                }
            }

            NuevaVinculacionDet = dVinculacionDet;
        }

        /// <summary>
        /// Builds an UPDATE for one detail row. It sets only the columns whose stored target
        /// differs from the row's current value, and always ends by setting FechaCreacion and
        /// FechaModificacion to Motor.Sql.Now(). Values are concatenated into the text: numbers
        /// through ToString or Numero, strings through Motor.Sql.Cadena. When the row is not found
        /// exactly once, no columns are added and the SET list is empty.
        /// </summary>
        public string GenerarCadenaUpdate(decimal NumVinculacion, decimal VinculacionDet)
        {
            string sCadena = "";
            string cCampos = " ";
            string cQueryUpd = "Update VinculacionDet_TPP set ";
            string cQueryWhere = " Where NumVinculacion=" + NumVinculacion.ToString() + " and VinculacionDet=" + VinculacionDet.ToString();

            // Local copies of nullable row columns start as DBNull.Value and take the row's value
            // only when it is not null, so each can be compared with its stored target in the same
            // way.
            object oBasicoEncargo = DBNull.Value;
            object oCodEncargo = DBNull.Value;
            object oCodSucursal = DBNull.Value;
            object oRefNumVinculacion = DBNull.Value;
            object oRefVinculacionDet = DBNull.Value;
            object oCodAreaEducativa = DBNull.Value;
            object oCodNivelEducacion = DBNull.Value;
            object oCodNivelDicta = DBNull.Value;
            object oCodAreaEducativaTecnica = DBNull.Value;
            object oGradoEncargo = DBNull.Value;
            object oOtraAreaEducativaTecnica = DBNull.Value;
            object oCodDependenciaEncargo = DBNull.Value;
            object oCodCentroCostoEncargo = DBNull.Value;
            object CodOcurrencia = DBNull.Value;
            object codOcurrenciaRef = DBNull.Value;
            object oCodPosicion = DBNull.Value; 

            //Obteniendo info de la vinculación
            using (VinculacionDetBD _VinculacionDetBD = new VinculacionDetBD(Motor))
            {
                _VinculacionDetBD.Seleccionar(NumVinculacion, VinculacionDet);
                VinculacionDetDs.VinculacionDet_TPPDataTable dtVinculacionDet = (VinculacionDetDs.VinculacionDet_TPPDataTable)_VinculacionDetBD.DataSource;

                if (dtVinculacionDet.Rows.Count == 1)
                {
                    VinculacionDetDs.VinculacionDet_TPPRow rVinculacionDet = (VinculacionDetDs.VinculacionDet_TPPRow)dtVinculacionDet.Rows[0];


                    // When EsGradoSuperior holds for the stored grado against the row's grado,
                    // Basico and Grado below are left unchanged. Otherwise a differing Basico is
                    // written through decimal.Truncate, so 1500.75 becomes 1500 and no decimal
                    // separator reaches the SQL.
                    bool bEsGradoSup = _VinculacionDetBD.EsGradoSuperior(sGradoR, rVinculacionDet.Grado);

                    // Settings 6050 and 6051 list novelty codes. Wrapping the joined text in
                    // commas lets Contains match whole codes. Example: settings "12,15" and "0"
                    // give ",12,15,0,", so code 12 matches ",12," but code 1 finds no ",1,". A
                    // match, or bEsProcesoIncrementoPP, turns the grado protection off.
                    string cNovedadesSinIncrementos = "," + Motor.LeerConfiguracion(6050, "0") + "," + Motor.LeerConfiguracion(6051, "0") + ",";
      
                        if (cNovedadesSinIncrementos.Contains(string.Format(",{0},", dCodVinculacionNovedadR)) || bEsProcesoIncrementoPP)
                            bEsGradoSup = false;

                    // Setting 6888 lists novelties for which, when Origen is "5", CodCentroCosto
                    // and CodDependencia keep the row's current values. The test is a plain
                    // Contains on the setting's text.
                    string cAddVinculacionNovedad = Motor.LeerConfiguracion(6888, "0");

                    //ESQUEMA
                    if (rVinculacionDet.CodEsquema != dCodEsquemaR)
                        cCampos = cCampos + "CodEsquema=" + dCodEsquemaR.ToString() + ",";

                    //CODIGO CARGO EMPRESA
                    if (rVinculacionDet.CodCargoEmpresa != sCodCargoEmpresaR)
                        cCampos = cCampos + "CodCargoEmpresa=" + Motor.Sql.Cadena(sCodCargoEmpresaR.ToString()) + ",";

                    //CODIGO NIVEL CONTRATACION
                    if (rVinculacionDet.CodNivelContratacion != dCodNivelContratacionR)
                        cCampos = cCampos + "CodNivelContratacion=" + dCodNivelContratacionR.ToString() + ",";

                    //CODIGO FRECUENCIA
                    if (rVinculacionDet.CodFrecuencia != dCodFrecuenciaR)
                        cCampos = cCampos + "CodFrecuencia=" + dCodFrecuenciaR.ToString() + ",";

                    //CODIGO DEDICACION LABORAL
                    if (rVinculacionDet.CodDedicacionLaboral != dCodDedicacionLaboralR)
                        cCampos = cCampos + "CodDedicacionLaboral=" + dCodDedicacionLaboralR.ToString() + ",";

                    //CODIGO CENTRO COSTO
                    if (rVinculacionDet.CodCentroCosto != sCodCentroCostoR)
                    {
                        // In the Origen "5" case the row's own value is written back, so the
                        // column is listed but keeps its value.
                        cCampos = cCampos + "CodCentroCosto=" +
                            ((sOrigen.Equals("5") && cAddVinculacionNovedad.Contains(dCodVinculacionNovedadR.ToString()))? 
                            Motor.Sql.Cadena(rVinculacionDet.CodCentroCosto) : Motor.Sql.Cadena(sCodCentroCostoR))
                            + ",";
                    }

                    //BASICO
                    if (rVinculacionDet.Basico != dBasicoR && !bEsGradoSup)
                        cCampos = cCampos + "Basico=" + decimal.Truncate(dBasicoR).ToString() + ",";

                    //CODIGO TURNO
                    if (rVinculacionDet.CodTurno != dCodTurnoR)
                        cCampos = cCampos + "CodTurno=" + dCodTurnoR.ToString() + ",";

                    // Setting 6924 is a comma list, split with empty entries dropped and each
                    // entry trimmed. Example: "3, 5,,7" gives 3, 5 and 7.
                    var Codigos = Motor.LeerConfiguracion(6924, "0");
                    var ArrayCodigos = Codigos.Split(new char[] { ',' },StringSplitOptions.RemoveEmptyEntries)
                                              .Select(x => x.Trim()).ToArray();

                    //CODIGO SITUACION LABORAL
                    if (ArrayCodigos.Contains(dCodSituacionLaboralR.ToString()))
                    {
                        // Reached only when the target situation code is in that list. An unlisted
                        // target code is never written by this update.
                        if (rVinculacionDet.CodSituacionLaboral != dCodSituacionLaboralR)
                            cCampos = cCampos + "CodSituacionLaboral=" + dCodSituacionLaboralR.ToString() + ",";
                    }

                    //CODIGO ENCARGO
                    if (!rVinculacionDet.IsCodEncargoNull())
                        oCodEncargo = rVinculacionDet.CodEncargo;

                    // Nullable columns have three outcomes: one that compares equal is skipped, a
                    // DBNull target writes null, and any other target writes its value. For the
                    // encargo, BasicoEncargo is cleared or set together with CodEncargo, and its
                    // value is truncated like Basico.
                    if (oCodEncargo != oCodEncargoR)
                        if (oCodEncargoR == DBNull.Value)
                            cCampos = cCampos + "BasicoEncargo=null,CodEncargo=Null,";
                        else
                            cCampos = cCampos + "BasicoEncargo=" + decimal.Truncate(decimal.Parse(oBasicoEncargoR.ToString())).ToString() + ",CodEncargo=" + Motor.Sql.Cadena(oCodEncargoR.ToString()) + ",";


                    //CODIGO GRUPO RIESGO
                    if (rVinculacionDet.CodGrupoRiesgo != dCodGrupoRiesgoR)
                        cCampos = cCampos + "CodGrupoRiesgo=" + dCodGrupoRiesgoR.ToString() + ",";

                    //CODIGO SUCURSAL
                    if (!rVinculacionDet.IsCodSucursalNull())
                        oCodSucursal = rVinculacionDet.CodSucursal;

                    // Numero writes numeric codes with an invariant decimal point, whatever the
                    // current culture.
                    if (oCodSucursal != oCodSucursalR)
                        if (oCodSucursalR == DBNull.Value)
                            cCampos = cCampos + "CodSucursal=null,";
                        else
                            cCampos = cCampos + "CodSucursal=" + Numero(oCodSucursalR) + ",";

                    //CODIGO DEPENDENCIA
                    if (rVinculacionDet.CodDependencia != sCodDependenciaR)
                        cCampos = cCampos + "CodDependencia=" + ((sOrigen.Equals("5") && cAddVinculacionNovedad.Contains(dCodVinculacionNovedadR.ToString()))? 
                            Motor.Sql.Cadena(rVinculacionDet.CodDependencia) : Motor.Sql.Cadena(sCodDependenciaR.ToString())) + ",";

                    //MANEJA PUNTOS
                    if (rVinculacionDet.ManejaPuntos != sManejaPuntosR)
                        cCampos = cCampos + "ManejaPuntos=" + Motor.Sql.Cadena(sManejaPuntosR.ToString()) + ",";

                    //ARREA DE TRABAJO
                    if (rVinculacionDet.CodArea != dCodAreaR)
                        cCampos = cCampos + "CodArea=" + dCodAreaR.ToString() + ",";

                    //CODIGO CIUDAD UBICACION LABORAL
                    if (rVinculacionDet.CodCiudadUbicacionLaboral != dCodCiudadUbicacionLaboralR)
                        cCampos = cCampos + "CodCiudadUbicacionLaboral=" + dCodCiudadUbicacionLaboralR.ToString() + ",";

                    //REF NUM VINCULACION
                    if (!rVinculacionDet.IsRefNumVinculacionNull())
                        oRefNumVinculacion = rVinculacionDet.RefNumVinculacion;

                    // RefNumVinculacion follows the same three-way rule as the other nullable
                    // columns.
                    if (oRefNumVinculacion != oRefNumVinculacionR)
                        if (oRefNumVinculacionR == DBNull.Value)
                            cCampos = cCampos + "RefNumVinculacion=null,";
                        else
                            cCampos = cCampos + "RefNumVinculacion=" + Numero(oRefNumVinculacionR) + ",";


                    //REAL VINCULACION
                    if (rVinculacionDet.RealVinculacionDet != (decimal)oRealVinculacionDetR)
                        cCampos = cCampos + "RealVinculacionDet=" + oRealVinculacionDetR.ToString() + ",";


                    //REF VINCULACION DET
                    if (!rVinculacionDet.IsRefVinculacionDetNull())
                        oRefVinculacionDet = rVinculacionDet.RefVinculacionDet;

                    if (oRefVinculacionDet != oRefVinculacionDetR)
                        if (oRefVinculacionDetR == DBNull.Value)
                            cCampos = cCampos + "RefVinculacionDet=null,";
                        else
                            cCampos = cCampos + "RefVinculacionDet=" + Numero(oRefVinculacionDetR) + ",";

                    //AREA EDUCATIVA
                    if (!rVinculacionDet.IsCodAreaEducativaNull())
                        oCodAreaEducativa = rVinculacionDet.CodAreaEducativa;

                    if (oCodAreaEducativa != oCodAreaEducativaR)
                        if (oCodAreaEducativaR == DBNull.Value)
                            cCampos = cCampos + "CodAreaEducativa=null,";
                        else
                            cCampos = cCampos + "CodAreaEducativa=" + Numero(oCodAreaEducativaR) + ",";

                    //NIVEL EDUCACION
                    if (!rVinculacionDet.IsCodNivelEducacionNull())
                        oCodNivelEducacion = rVinculacionDet.CodNivelEducacion;

                    if (oCodNivelEducacion != oCodNivelEducacionR)
                        if (oCodNivelEducacionR == DBNull.Value)
                            cCampos = cCampos + "CodNivelEducacion=null,";
                        else
                            cCampos = cCampos + "CodNivelEducacion=" + Numero(oCodNivelEducacionR) + ",";


                    //NIVEL DICTA
                    if (!rVinculacionDet.IsCodNivelDictaNull())
                        oCodNivelDicta = rVinculacionDet.CodNivelDicta;

                    if (oCodNivelDicta != oCodNivelDictaR)
                        if (oCodNivelDictaR == DBNull.Value)
                            cCampos = cCampos + "CodNivelDicta=null,";
                        else
                            cCampos = cCampos + "CodNivelDicta=" + Numero(oCodNivelDictaR) + ",";


                    //CODIGO VINCULACION TIPO
                    if (rVinculacionDet.CodVinculacionTipo != dCodVinculacionTipoR)
                        cCampos = cCampos + "CodVinculacionTipo=" + dCodVinculacionTipoR.ToString() + ",";

                    //HORAS TRABAJADAS
                    if (rVinculacionDet.HorasTrab != dHorasTrabR)
                        cCampos = cCampos + "HorasTrab=" + dHorasTrabR.ToString() + ",";

                    //AREA EDUCATIVA TECNICA
                    if (!rVinculacionDet.IsCodAreaEducativaTecnicaNull())
                        oCodAreaEducativaTecnica = rVinculacionDet.CodAreaEducativaTecnica;

                    if (oCodAreaEducativaTecnica != oCodAreaEducativaTecnicaR)
                        if (oCodAreaEducativaTecnicaR == DBNull.Value)
                            cCampos = cCampos + "CodAreaEducativaTecnica=null,";
                        else
                            cCampos = cCampos + "CodAreaEducativaTecnica=" + Numero(oCodAreaEducativaTecnicaR) + ",";

                    //GRADO
                    if (rVinculacionDet.Grado != sGradoR  && !bEsGradoSup)
                        cCampos = cCampos + "Grado=" + Motor.Sql.Cadena(sGradoR) + ",";

                    //GRADO ENCARGO
                    if (!rVinculacionDet.IsGradoEncargoNull())
                        oGradoEncargo = rVinculacionDet.GradoEncargo;

                    // GradoEncargo is written as text through Motor.Sql.Cadena, unlike the numeric
                    // codes around it.
                    if (oGradoEncargo != oGradoEncargoR)
                        if (oGradoEncargoR == DBNull.Value)
                            cCampos = cCampos + "GradoEncargo=null,";
                        else
                            cCampos = cCampos + "GradoEncargo=" + Motor.Sql.Cadena(oGradoEncargoR.ToString()) + ",";

                    //OTRA AREA EDUCATIVA TECNICA
                    if (!rVinculacionDet.IsOtraAreaEducativaTecnicaNull())
                        oOtraAreaEducativaTecnica = rVinculacionDet.OtraAreaEducativaTecnica;

                    if (oOtraAreaEducativaTecnica != oOtraAreaEducativaTecnicaR)
                    {
                        if (oOtraAreaEducativaTecnicaR == DBNull.Value)
                            cCampos = cCampos + "OtraAreaEducativaTecnica = null,";
                        else
                            cCampos = cCampos + "OtraAreaEducativaTecnica = " + Motor.Sql.Cadena(oOtraAreaEducativaTecnicaR.ToString()) + ",";
                    }

                    //CODIGO DEPENDENCIA ENCARGO
                    if (!rVinculacionDet.IsCodDependenciaEncargoNull())
                        oCodDependenciaEncargo = rVinculacionDet.CodDependenciaEncargo;

                    if (oCodDependenciaEncargo != oCodDependenciaEncargoR)
                    {
                        if (oCodDependenciaEncargoR == DBNull.Value)
                            cCampos = cCampos + "CodDependenciaEncargo = null,";
                        else
                            cCampos = cCampos + "CodDependenciaEncargo = " + Motor.Sql.Cadena(oCodDependenciaEncargoR.ToString()) + ",";
                    }

                    //CODIGO CENTROCOSTO ENCARGO
                    if (!rVinculacionDet.IsCodCentroCostoEncargoNull())
                        oCodCentroCostoEncargo = rVinculacionDet.CodCentroCosto;

                    if (oCodCentroCostoEncargo != oCodCentroCostoEncargoR)
                    {
                        if (oCodCentroCostoEncargoR == DBNull.Value)
                            cCampos = cCampos + "CodCentroCostoEncargo = null,";
                        else
                            cCampos = cCampos + "CodCentroCostoEncargo = " + Motor.Sql.Cadena(oCodCentroCostoEncargoR.ToString()) + ",";
                    }

                    //CODIGO OCURRENCIA ENCARGO
                    if (!rVinculacionDet.IsCodOcurrenciaNull())
                        CodOcurrencia = rVinculacionDet.CodOcurrencia;

                    // The ocurrencia codes are written through Numero, so the stored values must
                    // be numeric or numeric text.
                    if (CodOcurrencia != oCodOcurrenciaR)
                    {
                        if (oCodOcurrenciaR == DBNull.Value)
                            cCampos = cCampos + "codocurrencia = null,";
                        else
                            cCampos = cCampos + "codocurrencia = " + Numero(oCodOcurrenciaR) + ",";
                    }

                    //CODIGO OCURRENCIAREF ENCARGO
                    if (!rVinculacionDet.IsCodOcurrenciaRefNull())
                        codOcurrenciaRef = rVinculacionDet.CodOcurrenciaRef;

                    if (codOcurrenciaRef != oCodOcurrenciaRefR)
                    {
                        if (oCodOcurrenciaRefR == DBNull.Value)
                            cCampos = cCampos + "codocurrenciaref = null,";
                        else
                            cCampos = cCampos + "codocurrenciaref = " + Numero(oCodOcurrenciaRefR) + ",";
                    }

                    // FechaCreacion is overwritten with the current time on every update, together
                    // with FechaModificacion.
                    cCampos = cCampos + " FechaCreacion = " + Motor.Sql.Now() + ", ";

                    // The final item has no trailing comma and closes the list that each earlier
                    // item left open with a comma.
                    cCampos = cCampos + " FechaModificacion=" + Motor.Sql.Now() + " ";
                }
            }

            // Example result for a changed turno: "Update VinculacionDet_TPP set  CodTurno=2,
            // FechaCreacion = …, FechaModificacion=… Where NumVinculacion=10 and
            // VinculacionDet=3".
            sCadena = cQueryUpd + cCampos + cQueryWhere;
            return sCadena;
        }

        /// <summary>
        /// Copies one detail row into a new one with a single INSERT ... SELECT from
        /// VinculacionDet_TPP. For each column the SELECT item is either a literal, the stored
        /// target where it differs from the source row, or the column's own name, which copies the
        /// source value. The column list and the order of the items appended below must stay
        /// aligned one for one. It also works out the new row's liquidation start.
        /// </summary>
        public void GenerarCadenaInsert(decimal NumVinculacion, decimal VinculacionDet, decimal NuevaVinculacionDet, string FechaIni, object FechaFin,
            string CodVinculacionNovedad, decimal TipoReg, object FechaIniLiq, bool RegIncremento)
        {
            // Uses a connection and command of its own. The statement runs through
            // Motor.EjecutarNoQuery, and the connection is closed explicitly at the end.
            using (IDbConnection oConexion = Motor.CrearConnection())
            {
                using (IDbCommand oComando = Motor.CrearCommand(oConexion))
                {
                    // The SELECT begins by copying CodEmpleado and NumVinculacion from the source.
                    // The new detail number, the start date and every later item are appended
                    // below.
                    oComando.CommandText = "Insert into VinculacionDet_TPP( CodEmpleado,NumVinculacion,VinculacionDet,FechaIni,FechaFin,CodEsquema,\r\n\t\t\t\t\t" +
                        "CodCargoEmpresa,CodNivelContratacion ,CodFrecuencia,CodDedicacionLaboral,CodCentroCosto,\r\n\t\t\t\t\t" +
                        "Basico,CodTurno,CodSituacionLaboral,CodEncargo,BasicoEncargo,CodGrupoRiesgo,CodSucursal,CodDependencia,\r\n\t\t\t\t\t" +
                        "ManejaPuntos,CodVinculacionNovedad,CodArea,CodCiudadUbicacionLaboral,TipoReg,RefNumVinculacion,\r\n\t\t\t\t\t" +
                        "RealVinculacionDet,RefVinculacionDet,CodAreaEducativa,CodNivelEducacion,CodNivelDicta,CodVinculacionTipo,\r\n\t\t\t\t\t" +
                        "Obs,CodActoAdministrativo,FechaActoAdministrativo,NumeroActoAdministrativo,FechaCreacion,Usuario,HorasTrab,\r\n\t\t\t\t\t" +
                        "CodAreaEducativaTecnica,Origen,Detorigen,DetOrigen2,Grado,GradoEncargo,FechaIniLiq, OtraAreaEducativaTecnica, FechaFinLiq,FechaLiqRetroActivo,CodDependenciaEncargo,CodCentroCostoEncargo, codocurrencia, codocurrenciaref, codPosicion)\r\n\t\t\t\t\t" +
                        "Select CodEmpleado,NumVinculacion,";

                    object oCodEncargo = DBNull.Value;
                    object oBasicoEncargo = DBNull.Value;
                    object oCodSucursal = DBNull.Value;
                    object oRefNumVinculacion = DBNull.Value;
                    object oRefVinculacionDet = DBNull.Value;
                    object oCodAreaEducativa = DBNull.Value;
                    object oCodNivelEducacion = DBNull.Value;
                    object oCodNivelDicta = DBNull.Value;
                    object oCodAreaEducativaTecnica = DBNull.Value;
                    object oGradoEncargo = DBNull.Value;
                    object oOtraAreaEducativaTecnica = DBNull.Value;
                    object oCodDependenciaEncargo = DBNull.Value;
                    object oCodCentroCostoEncargo = DBNull.Value;
                    object CodOcurrencia = DBNull.Value;
                    object codOcurrenciaRef = DBNull.Value;
                    object oCodPosicion = DBNull.Value;

                    using (VinculacionDetBD _VinculacionDetBD = new VinculacionDetBD(Motor))
                    {
                        // The source row is read first so that each target can be compared with
                        // its current value.
                        _VinculacionDetBD.Seleccionar(NumVinculacion, VinculacionDet);
                        VinculacionDetDs.VinculacionDet_TPPDataTable dtVinculacionDet = (VinculacionDetDs.VinculacionDet_TPPDataTable)_VinculacionDetBD.DataSource;

                        if (dtVinculacionDet.Rows.Count == 1)
                        {
                            VinculacionDetDs.VinculacionDet_TPPRow rVinculacionDet = (VinculacionDetDs.VinculacionDet_TPPRow)dtVinculacionDet.Rows[0];

                            bool bEsGradoSup = _VinculacionDetBD.EsGradoSuperior(sGradoR, rVinculacionDet.Grado);

                            string cNovedadesSinIncrementos = "," + Motor.LeerConfiguracion(6050, "0") + "," + Motor.LeerConfiguracion(6051, "0") + ",";
                            // Same grado protection rule as in GenerarCadenaUpdate, with the same
                            // settings and flag.
                            if (cNovedadesSinIncrementos.Contains(string.Format(",{0},", dCodVinculacionNovedadR)) || bEsProcesoIncrementoPP)
                                bEsGradoSup = false;

                            string cAddVinculacionNovedad = Motor.LeerConfiguracion(6888, "0");
                            // Computed once and applied to both CodCentroCosto and CodDependencia.
                            bool bOrigenRetiro = sOrigen.Equals("5") && cAddVinculacionNovedad.Contains(dCodVinculacionNovedadR.ToString());

                            // FechaIni arrives as text and goes through Motor.Sql.Fecha. A null
                            // FechaFin becomes a SQL null.
                            oComando.CommandText = oComando.CommandText + NuevaVinculacionDet.ToString() + "," + Motor.Sql.Fecha(FechaIni) + ",";

                            //FECHA FIN
                            if (FechaFin == DBNull.Value)
                                oComando.CommandText += "null,";
                            else
                                oComando.CommandText = oComando.CommandText + Motor.Sql.Fecha(DateTime.Parse(FechaFin.ToString()).ToShortDateString()) + ",";

                            //ESQUEMA
                            if (rVinculacionDet.CodEsquema != dCodEsquemaR)
                                oComando.CommandText = oComando.CommandText + dCodEsquemaR.ToString() + ",";
                            else
                                oComando.CommandText += "CodEsquema,";

                            //CODIGO CARGO EMPRESA
                            if (rVinculacionDet.CodCargoEmpresa != sCodCargoEmpresaR)
                                oComando.CommandText = oComando.CommandText + Motor.Sql.Cadena(sCodCargoEmpresaR.ToString()) + ",";
                            else
                                oComando.CommandText += "CodCargoEmpresa,";

                            //CODIGO NIVEL CONTRATACION
                            if (rVinculacionDet.CodNivelContratacion != dCodNivelContratacionR)
                                oComando.CommandText = oComando.CommandText + dCodNivelContratacionR.ToString() + ",";
                            else
                                oComando.CommandText += "CodNivelContratacion,";

                            //CODIGO FRECUENCIA
                            decimal dCodFrecuencia;
                            // dCodFrecuencia records the frequency the new row ends up with,
                            // target or source. The liquidation start below is computed from it.
                            if (rVinculacionDet.CodFrecuencia != dCodFrecuenciaR)
                            {
                                oComando.CommandText = oComando.CommandText + dCodFrecuenciaR.ToString() + ",";
                                dCodFrecuencia = dCodFrecuenciaR;
                            }
                            else
                            {
                                oComando.CommandText += "CodFrecuencia,";
                                dCodFrecuencia = rVinculacionDet.CodFrecuencia;
                            }

                            //CODIGO DEDICACION LABORAL
                            if (rVinculacionDet.CodDedicacionLaboral != dCodDedicacionLaboralR)
                                oComando.CommandText = oComando.CommandText + dCodDedicacionLaboralR.ToString() + ",";
                            else
                                oComando.CommandText += "CodDedicacionLaboral,";

                            //CODIGO CENTRO COSTO
                            if (rVinculacionDet.CodCentroCosto != sCodCentroCostoR)
                                oComando.CommandText = oComando.CommandText + (bOrigenRetiro ?
                                    Motor.Sql.Cadena(rVinculacionDet.CodCentroCosto) : Motor.Sql.Cadena(sCodCentroCostoR)) + ",";
                            else
                                oComando.CommandText += "CodCentroCosto,";

                            //BASICO
                            if (rVinculacionDet.Basico != dBasicoR && !bEsGradoSup)
                                oComando.CommandText = oComando.CommandText + dBasicoR.ToString().Replace(",", ".") + ",";
                            else
                                oComando.CommandText += "Basico,";

                            //CODIGO TURNO
                            if (rVinculacionDet.CodTurno != dCodTurnoR)
                                oComando.CommandText = oComando.CommandText + dCodTurnoR.ToString() + ",";
                            else
                                oComando.CommandText += "CodTurno,";

                            //CODIGO SITUACION LABORAL
                            var Codigos = Motor.LeerConfiguracion(9127, "0");
                            // Setting 9127 works the other way round from setting 6924 in the
                            // update: a listed target code is never written here, and the source's
                            // code is copied instead.
                            var ArrayCodigos = Codigos.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                                                      .Select(x => x.Trim()).ToArray();

                            if (!ArrayCodigos.Contains(dCodSituacionLaboralR.ToString()) && rVinculacionDet.CodSituacionLaboral != dCodSituacionLaboralR)
                                oComando.CommandText = oComando.CommandText + dCodSituacionLaboralR.ToString() + ",";
                            else
                                oComando.CommandText += "CodSituacionLaboral,";

                            //CODIGO ENCARGO
                            if (!rVinculacionDet.IsCodEncargoNull())
                                oCodEncargo = rVinculacionDet.CodEncargo;

                            // CodEncargo and BasicoEncargo are compared separately here, whereas
                            // the update writes them together.
                            if (oCodEncargo != oCodEncargoR)
                            {
                                if (oCodEncargoR == DBNull.Value)
                                    oComando.CommandText += "null,";
                                else
                                    oComando.CommandText = oComando.CommandText + Motor.Sql.Cadena(oCodEncargoR.ToString()) + ",";
                            }
                            else
                                oComando.CommandText += "CodEncargo,";

                            //BASICO ENCARGO
                            if (!rVinculacionDet.IsBasicoEncargoNull())
                                oBasicoEncargo = rVinculacionDet.BasicoEncargo.ToString().Replace(",", ".");

                            // A non-null target BasicoEncargo goes through Numero, so a value the
                            // current culture reads as 1200,5 is written 1200.5. Basico itself had
                            // commas replaced by points above instead.
                            if (oBasicoEncargo != oBasicoEncargoR)
                            {
                                if (oBasicoEncargoR == DBNull.Value)
                                    oComando.CommandText += "null,";
                                else
                                    oComando.CommandText = oComando.CommandText + Numero(oBasicoEncargoR) + ",";
                            }
                            else
                                oComando.CommandText += "BasicoEncargo,";

                            //CODIGO GRUPO RIESGO
                            if (rVinculacionDet.CodGrupoRiesgo != dCodGrupoRiesgoR)
                                oComando.CommandText = oComando.CommandText + dCodGrupoRiesgoR.ToString() + ",";
                            else
                                oComando.CommandText += "CodGrupoRiesgo,";

                            //CODIGO SUCURSAL
                            if (!rVinculacionDet.IsCodSucursalNull())
                                oCodSucursal = rVinculacionDet.CodSucursal;

                            if (oCodSucursal != oCodSucursalR)
                            {
                                if (oCodSucursalR == DBNull.Value)
                                    oComando.CommandText += "null,";
                                else
                                    oComando.CommandText = oComando.CommandText + Numero(oCodSucursalR) + ",";
                            }
                            else
                                oComando.CommandText += "CodSucursal,";

                            //CODIGO DEPENDENCIA
                            if (rVinculacionDet.CodDependencia != sCodDependenciaR)
                                oComando.CommandText = oComando.CommandText + (bOrigenRetiro ?
                                    Motor.Sql.Cadena(rVinculacionDet.CodDependencia) : Motor.Sql.Cadena(sCodDependenciaR)) + ",";
                            else
                                oComando.CommandText += "CodDependencia,";

                            //MANEJA PUNTOS
                            if (rVinculacionDet.ManejaPuntos != sManejaPuntosR)
                                oComando.CommandText = oComando.CommandText + Motor.Sql.Cadena(sManejaPuntosR.ToString()) + ",";
                            else
                                oComando.CommandText += "ManejaPuntos,";

                            //CODIGO NOVEDAD VINCULACION
                            bool bDatosDelRegistro = esProcesoIncrementoEsquema && rVinculacionDet.FechaIni >= dFechaIncremento;

                            // In an esquema-increment run, a source row starting on or after
                            // dFechaIncremento keeps its own novelty code. Otherwise
                            // CodVinculacionNovedad is appended as given: the stored code as a
                            // number, or the column name for a plain copy.
                            if (bDatosDelRegistro)
                                oComando.CommandText += rVinculacionDet.CodVinculacionNovedad.ToString() + ",";
                            else
                                oComando.CommandText += CodVinculacionNovedad + ",";

                            //AREA DE TRABAJO
                            if (rVinculacionDet.CodArea != dCodAreaR)
                                oComando.CommandText = oComando.CommandText + dCodAreaR.ToString() + ",";
                            else
                                oComando.CommandText += "CodArea,";

                            //CODIGO CIUDAD UBICACION LABORAL
                            if (rVinculacionDet.CodCiudadUbicacionLaboral != dCodCiudadUbicacionLaboralR)
                                oComando.CommandText = oComando.CommandText + dCodCiudadUbicacionLaboralR.ToString() + ",";
                            else
                                oComando.CommandText += "CodCiudadUbicacionLaboral,";

                            //TIPO REGISTRO
                            oComando.CommandText = oComando.CommandText + TipoReg.ToString() + ",";

                            //REF NUM VINCULACION
                            if (!rVinculacionDet.IsRefNumVinculacionNull())
                                oRefNumVinculacion = rVinculacionDet.RefNumVinculacion;

                            if (oRefNumVinculacion != oRefNumVinculacionR)
                            {
                                if (oRefNumVinculacionR == DBNull.Value)
                                    oComando.CommandText += "null,";
                                else
                                    oComando.CommandText = oComando.CommandText + Numero(oRefNumVinculacionR) + ",";
                            }
                            else
                                oComando.CommandText += "RefNumVinculacion,";

                            //REAL VINCULACION
                            if (rVinculacionDet.RealVinculacionDet != (decimal)oRealVinculacionDetR)
                                oComando.CommandText = oComando.CommandText + oRealVinculacionDetR.ToString() + ",";
                            else
                                oComando.CommandText += "RealVinculacionDet,";

                            //REF VINCULACION DET
                            if (!rVinculacionDet.IsRefVinculacionDetNull())
                                oRefVinculacionDet = rVinculacionDet.RefVinculacionDet;

                            if (oRefVinculacionDet != oRefVinculacionDetR)
                            {
                                if (oRefVinculacionDetR == DBNull.Value)
                                    oComando.CommandText += "null,";
                                else
                                    oComando.CommandText = oComando.CommandText + Numero(oRefVinculacionDetR) + ",";
                            }
                            else
                                oComando.CommandText += "RefVinculacionDet,";

                            //AREA EDUCATIVA
                            if (!rVinculacionDet.IsCodAreaEducativaNull())
                                oCodAreaEducativa = rVinculacionDet.CodAreaEducativa;

                            if (oCodAreaEducativa != oCodAreaEducativaR)
                            {
                                if (oCodAreaEducativaR == DBNull.Value)
                                    oComando.CommandText += "null,";
                                else
                                    oComando.CommandText = oComando.CommandText + Numero(oCodAreaEducativaR) + ",";
                            }
                            else
                                oComando.CommandText += "CodAreaEducativa,";

                            //NIVEL EDUCACION
                            if (!rVinculacionDet.IsCodNivelEducacionNull())
                                oCodNivelEducacion = rVinculacionDet.CodNivelEducacion;

                            if (oCodNivelEducacion != oCodNivelEducacionR)
                            {
                                if (oCodNivelEducacionR == DBNull.Value)
                                    oComando.CommandText += "null,";
                                else
                                    oComando.CommandText = oComando.CommandText + Numero(oCodNivelEducacionR) + ",";
                            }
                            else
                                oComando.CommandText += "CodNivelEducacion,";

                            //NIVEL DICTA
                            if (!rVinculacionDet.IsCodNivelDictaNull())
                                oCodNivelDicta = rVinculacionDet.CodNivelDicta;

                            if (oCodNivelDicta != oCodNivelDictaR)
                            {
                                if (oCodNivelDictaR == DBNull.Value)
                                    oComando.CommandText += "null,";
                                else
                                    oComando.CommandText = oComando.CommandText + Numero(oCodNivelDictaR) + ",";
                            }
                            else
                                oComando.CommandText += "CodNivelDicta,";

                            //CODIGO VINCULACION TIPO
                            if (rVinculacionDet.CodVinculacionTipo != dCodVinculacionTipoR)
                                oComando.CommandText = oComando.CommandText + dCodVinculacionTipoR.ToString() + ",";
                            else
                                oComando.CommandText += "CodVinculacionTipo,";

                            //OBSERVACION Y ACTO ADMINISTRATIVO
                            if (RegIncremento)
                            {
                                // With RegIncremento, the observation and the three acto columns
                                // come from the stored values, or from the source row when
                                // bDatosDelRegistro holds. Without it, all four are copied by name
                                // from the source.
                                if (oObsR == DBNull.Value)
                                    oComando.CommandText += "Null,";
                                else
                                {
                                    // Obs is bound as a command parameter rather than
                                    // concatenated. The text CrearParam returns is placed in the
                                    // SELECT as its placeholder.
                                    oComando.CommandText = oComando.CommandText + Motor.CrearParam(oComando, "Obs") + ",";
                                    Motor.ValorParam(oComando, "Obs", oObsR);
                                }

                                // The acto code comes from the source row when bDatosDelRegistro
                                // holds, otherwise from the stored value through Numero.
                                if (bDatosDelRegistro)
                                {
                                    if (rVinculacionDet.IsCodActoAdministrativoNull())
                                        oComando.CommandText += "Null,";
                                    else
                                        oComando.CommandText = oComando.CommandText + rVinculacionDet.CodActoAdministrativo.ToString() + ",";
                                }
                                else
                                {
                                    if (oCodActoAdministrativoR == DBNull.Value)
                                        oComando.CommandText += "Null,";
                                    else
                                        oComando.CommandText = oComando.CommandText + Numero(oCodActoAdministrativoR) + ",";
                                }

                                if (bDatosDelRegistro)
                                {
                                    if (rVinculacionDet.IsFechaActoAdministrativoNull())
                                        oComando.CommandText += "Null,";
                                    else
                                        oComando.CommandText = oComando.CommandText + Motor.Sql.Fecha(rVinculacionDet.FechaActoAdministrativo.ToShortDateString()) + ",";
                                }
                                else
                                {
                                    // The date passes through DateTime.Parse and ToShortDateString
                                    // before Motor.Sql.Fecha, so the stored object may hold a
                                    // DateTime or a parseable string.
                                    if (oFechaActoAdministrativoR == DBNull.Value)
                                        oComando.CommandText += "Null,";
                                    else
                                        oComando.CommandText = oComando.CommandText + Motor.Sql.Fecha(DateTime.Parse(oFechaActoAdministrativoR.ToString()).ToShortDateString()) + ",";
                                }

                                if (bDatosDelRegistro)
                                {
                                    if (rVinculacionDet.IsNumeroActoAdministrativoNull())
                                        oComando.CommandText += "Null,";
                                    else
                                        oComando.CommandText = oComando.CommandText + Motor.Sql.Cadena(rVinculacionDet.NumeroActoAdministrativo.ToString()) + ",";
                                }
                                else
                                {
                                    // The acto number is written as text through Motor.Sql.Cadena.
                                    if (oNumeroActoAdministrativoR == DBNull.Value)
                                        oComando.CommandText += "Null,";
                                    else
                                        oComando.CommandText = oComando.CommandText + Motor.Sql.Cadena(oNumeroActoAdministrativoR.ToString()) + ",";
                                }
                            }
                            else
                                oComando.CommandText += "Obs,CodActoAdministrativo,FechaActoAdministrativo,NumeroActoAdministrativo,";

                            //FECHA CREACION Y USUARIO
                            oComando.CommandText = oComando.CommandText + Motor.Sql.Now() + "," + Motor.Sql.Cadena(sUsuarioR.ToString()) + ",";

                            //HORAS TRABAJADAS
                            if (rVinculacionDet.HorasTrab != dHorasTrabR)
                                oComando.CommandText = oComando.CommandText + dHorasTrabR.ToString() + ",";
                            else
                                oComando.CommandText += "HorasTrab,";

                            //AREA EDUCATIVA TECNICA
                            if (!rVinculacionDet.IsCodAreaEducativaTecnicaNull())
                                oCodAreaEducativaTecnica = rVinculacionDet.CodAreaEducativaTecnica;

                            // Right after this column, Origen, Detorigen and DetOrigen2 are
                            // appended together: the stored origin through Numero, the source's
                            // VinculacionDet by column name so the copy points back to its source,
                            // and null.
                            if (oCodAreaEducativaTecnica != oCodAreaEducativaTecnicaR)
                            {
                                if (oCodAreaEducativaTecnicaR == DBNull.Value)
                                    oComando.CommandText += "null,";
                                else
                                    oComando.CommandText = oComando.CommandText + Numero(oCodAreaEducativaTecnicaR) + ",";
                            }
                            else
                                oComando.CommandText += "CodAreaEducativaTecnica,";

                            //ORIGEN
                            oComando.CommandText = oComando.CommandText + Numero(sOrigen) + ",VinculacionDet,null,";

                            //GRADO
                            if (rVinculacionDet.Grado != sGradoR && !bEsGradoSup)
                                oComando.CommandText = oComando.CommandText + Motor.Sql.Cadena(sGradoR) + ",";
                            else
                                oComando.CommandText += "Grado,";

                            //GRADO ENCARGO
                            if (!rVinculacionDet.IsGradoEncargoNull())
                                oGradoEncargo = rVinculacionDet.GradoEncargo;

                            if (oGradoEncargo != oGradoEncargoR)
                            {
                                if (oGradoEncargoR == DBNull.Value)
                                    oComando.CommandText += "null,";
                                else
                                    oComando.CommandText = oComando.CommandText + Motor.Sql.Cadena(oGradoEncargoR.ToString()) + ",";
                            }
                            else
                                oComando.CommandText += "GradoEncargo,";

                            //FECHA INICIAL DE LIQUIDACION
                            using (VinculacionDetPrc oVinculacionDetPrc = new VinculacionDetPrc(Motor))
                            {
                                bool bFechaLibre = false;
                                bool bFechaAjustada = false;
                                DateTime dtFechaIniLiq;
                                DateTime dtFechaCronograma;

                                // When no liquidation start was given, the new row's start is
                                // used. A start earlier than the frequency's start date is
                                // replaced by the date ObtenerFechaIniFrecuenciaXFrecuencia
                                // returns.
                                if (FechaIniLiq == DBNull.Value || FechaIniLiq.ToString() == "")
                                {
                                    DateTime dtFechaIniFrecuencia = _VinculacionDetBD.FechaIniFrecuencia_TCL(dCodFrecuencia);
                                    if (Fecha.ParseFecha(FechaIni) < dtFechaIniFrecuencia)
                                        FechaIniLiq = oVinculacionDetPrc.ObtenerFechaIniFrecuenciaXFrecuencia(dCodFrecuencia);
                                    else
                                        FechaIniLiq = Fecha.ParseFecha(FechaIni);
                                }

                                // Convert.ToDateTime accepts both the DateTime and the string
                                // forms that FechaIniLiq may hold at this point.
                                dtFechaIniLiq = Convert.ToDateTime(FechaIniLiq);

                                // Searches for a liquidation start that no other detail of the
                                // link already uses. Each pass adopts the date ValidarCronograma
                                // returns, and if ExisteFechaIniliq finds that date taken, moves
                                // on to the next day. Example: with day D taken and D+1 free, the
                                // loop ends at D+1.
                                while (!bFechaLibre)
                                {
                                    // ValidarCronograma receives sOrigen, the candidate date and
                                    // the frequency. Its out date replaces the candidate when they
                                    // differ.
                                    oVinculacionDetPrc.ValidarCronograma(sOrigen, true, false, dtFechaIniLiq, dCodFrecuencia, out dtFechaCronograma);
                                    if (dtFechaCronograma != dtFechaIniLiq)
                                        dtFechaIniLiq = dtFechaCronograma;

                                    if (!_VinculacionDetBD.ExisteFechaIniliq(NumVinculacion, NuevaVinculacionDet, dtFechaIniLiq.ToShortDateString()))
                                        bFechaLibre = true;
                                    else
                                    {
                                        dtFechaIniLiq = dtFechaIniLiq.AddDays(1);
                                        bFechaAjustada = true;
                                    }
                                }

                                // After any forward move, the day before the final date is used if
                                // no detail has it. Example: with D taken and D+1 chosen, D is
                                // still taken and nothing changes. If ValidarCronograma had moved
                                // the date from D+1 to D+5, D+4 is checked and used if free.
                                if (bFechaAjustada && !_VinculacionDetBD.ExisteFechaIniliq(NumVinculacion, NuevaVinculacionDet, dtFechaIniLiq.AddDays(-1).ToShortDateString()))
                                    dtFechaIniLiq = dtFechaIniLiq.AddDays(-1);

                                // Stored back as short-date text, which the next step parses
                                // again.
                                FechaIniLiq = dtFechaIniLiq.ToShortDateString();
                            }

                            if (FechaIniLiq == DBNull.Value)
                                oComando.CommandText += "Null,";
                            else
                                oComando.CommandText = oComando.CommandText + Motor.Sql.Fecha(DateTime.Parse(FechaIniLiq.ToString()).ToShortDateString()) + ",";

                            //OTRA AREA EDUCATIVA TECNICA
                            if (!rVinculacionDet.IsOtraAreaEducativaTecnicaNull())
                                oOtraAreaEducativaTecnica = rVinculacionDet.OtraAreaEducativaTecnica;

                            if (oOtraAreaEducativaTecnica != oOtraAreaEducativaTecnicaR)
                            {
                                if (oOtraAreaEducativaTecnicaR == DBNull.Value)
                                    oComando.CommandText += "null,";
                                else
                                    oComando.CommandText = oComando.CommandText + Motor.Sql.Cadena(oOtraAreaEducativaTecnicaR.ToString()) + ",";
                            }
                            else
                                oComando.CommandText += "OtraAreaEducativaTecnica,";

                            //FECHA FIN LIQ Y FECHA LIQ RETROACTIVO
                            oComando.CommandText += "Null,Null, ";

                            //CODIGO DEPENDENCIA ENCARGO
                            if (!rVinculacionDet.IsCodDependenciaEncargoNull())
                                oCodDependenciaEncargo = rVinculacionDet.CodDependenciaEncargo;

                            // FechaFinLiq and FechaLiqRetroActivo were just appended as nulls. The
                            // dependency encargo then follows the same three-way rule as the other
                            // nullable columns.
                            if (oCodDependenciaEncargoR != oCodDependenciaEncargo)
                            {
                                if (oCodDependenciaEncargoR == DBNull.Value)
                                    oComando.CommandText += "null,";
                                else
                                    oComando.CommandText = oComando.CommandText + Motor.Sql.Cadena(oCodDependenciaEncargoR.ToString()) + ",";
                            }
                            else
                                oComando.CommandText += "CodDependenciaEncargo,";

                            //CODIGO CENTROCOSTO ENCARGO
                            if (!rVinculacionDet.IsCodCentroCostoEncargoNull())
                                oCodCentroCostoEncargo = rVinculacionDet.CodCentroCostoEncargo;

                            if (oCodCentroCostoEncargoR != oCodCentroCostoEncargo)
                            {
                                if (oCodCentroCostoEncargoR == DBNull.Value)
                                    oComando.CommandText += "null,";
                                else
                                    oComando.CommandText = oComando.CommandText + Motor.Sql.Cadena(oCodCentroCostoEncargoR.ToString()) + ",";
                            }
                            else
                                oComando.CommandText += "CodCentroCostoEncargo,";

                            //CODIGO OCURRENCIA
                            if (!rVinculacionDet.IsCodOcurrenciaNull())
                                CodOcurrencia = rVinculacionDet.CodOcurrencia;

                            if (CodOcurrencia != oCodOcurrenciaR)
                            {
                                if (oCodOcurrenciaR == DBNull.Value)
                                    oComando.CommandText += "null,";
                                else
                                    oComando.CommandText = oComando.CommandText + Numero(oCodOcurrenciaR) + ",";
                            }
                            else
                                oComando.CommandText += "codocurrencia,";

                            //CODIGO OCURRENCIAREF
                            if (!rVinculacionDet.IsCodOcurrenciaRefNull())
                                codOcurrenciaRef = rVinculacionDet.CodOcurrenciaRef;

                            if (codOcurrenciaRef != oCodOcurrenciaRefR)
                            {
                                if (oCodOcurrenciaRefR == DBNull.Value)
                                    oComando.CommandText += "null,";
                                else
                                    oComando.CommandText = oComando.CommandText + Numero(oCodOcurrenciaRefR) + ",";
                            }
                            else
                                oComando.CommandText += "codocurrenciaref,";

                            //CODIGO POSICION
                            if (!rVinculacionDet.IsCodPosicionNull())
                                oCodPosicion = rVinculacionDet.CodPosicion;

                            // codPosicion is the last SELECT item, so neither branch appends a
                            // comma.
                            if (oCodPosicion != oCodPosicionR)
                            {
                                if (oCodPosicionR == DBNull.Value)
                                    oComando.CommandText += "null";
                                else
                                    oComando.CommandText += Numero(oCodPosicionR);
                            }
                            else
                                oComando.CommandText += "codPosicion";
                        }
                    }

                    // The FROM selects the source row by link and detail number. With one matching
                    // row, exactly one copy is inserted.
                    oComando.CommandText = oComando.CommandText + " From VinculacionDet_TPP Where NumVinculacion=" + NumVinculacion.ToString() +
                        " and VinculacionDet=" + VinculacionDet.ToString();
                    Motor.EjecutarNoQuery(oComando);
                }
                // Closed explicitly, in addition to the surrounding using blocks.
                oConexion.Close();
            }
        }

        /// <summary>
        /// Initializer for Aplicar. It checks the execute permission, then stores the increment
        /// date, acto data, novelty code, new cargo, grado, basic and link number. An empty Obs
        /// becomes DBNull.Value, so inserted rows get a SQL null observation.
        /// </summary>
        public void IniciarValores(DateTime FechaIncremento, decimal NumVinculacion, string CodCargoEmpresa, string Grado, decimal Basico,
            Object CodActoAdministrativo, Object FechaActoAdministrativo, Object NumeroActoAdministrativo, int CodNovedadVinculacion, string Obs)
        {
            Motor.Seguridad.Permiso("IncrementoRetroActivo", "E");

            dtFechaIncremento = FechaIncremento;
            oCodActoAdministrativo = CodActoAdministrativo;
            dtFechaActoAdministrativo = FechaActoAdministrativo;
            oNumeroActoAdministrativo = NumeroActoAdministrativo;
            iCodNovedadVinculacion = CodNovedadVinculacion;

            sCodCargoEmpresa = CodCargoEmpresa;
            sGrado = Grado;
            dBasicoIncremento = Basico;
            dNumVinculacion  = NumVinculacion;
            if (Obs == "")
                oObs = DBNull.Value;
            else
                oObs = Obs;
        }

        /// <summary>
        /// Runs the salary increment for the stored link and returns status text instead of
        /// throwing. On success that is "Incremento Retroactivo  efectuado"; on failure it is the
        /// exception's full ToString, message and stack trace, after a rollback. Rows are loaded
        /// before the first BeginTransaction. Each change of NumVinculacion commits the work so far
        /// and opens a new transaction, so a failure rolls back only the link being processed.
        /// </summary>
        public string Aplicar()
        {
            int dCantReg = 0;
            int dCantRegD = 0;
            decimal dNumVinculacionActual = 0;
            decimal dVinculacionDetActual;
            object FechaFinAnt;
            object FechaPago;
            decimal dSecuencia;

            try
            {
                using (ProcesosBD _ProcBD = new ProcesosBD(Motor))
                {

                    using (ClasesGeneralesBD _ClasesGeneralesBD = new ClasesGeneralesBD(Motor))
                    {


                        _ProcBD.CargarVinculacionesRetroActivo(dtFechaIncremento, dNumVinculacion, oCodActoAdministrativo, oNumeroActoAdministrativo);
                        dCantReg = 0;
                        dCantRegD = _ProcBD.TablaIncrementoRetroActivo.Rows.Count;

                        // Seeds the current link so that the first row does not trigger a commit.
                        if (dCantRegD > 0)
                            dNumVinculacionActual = _ProcBD.dsProcesos.IncrementoRetroActivo[0].NumVinculacion;

                        Motor.BeginTransaction();

                        foreach (ProcesosDs.IncrementoRetroActivoRow f in _ProcBD.TablaIncrementoRetroActivo)
                        {
                            dCantReg++;
                            // Checks each row's link for several active details. The check repeats
                            // for every row, even rows of the same link.
                            ValidarInformacionVinculacion(f.NumVinculacion);

                            if (!f.IsFechaFinNull())
                                if (f.FechaFin < f.FechaIni)
                                    throw new ApplicationException("Error,En Registro de Vinculacion Detalle, FechaInicial > Fecha Final. NumVinculacion=" + f.NumVinculacion.ToString()
                                        + " VinculacionDet=" + f.VinculacionDet.ToString());

                            // Commit boundary per link. Example: for rows of links 10, 10 and 20,
                            // the switch to 20 commits both rows of 10 before the row of 20
                            // starts.
                            if (dNumVinculacionActual != f.NumVinculacion)
                            {
                                Motor.CommitTransaction();
                                Motor.BeginTransaction();
                                dNumVinculacionActual = f.NumVinculacion;
                            }


                            // Active detail of the row's link, passed on so the increment methods
                            // can tell the current row from older ones.
                            dVinculacionDetActual = _ProcBD.BuscarVinculacionDetActual(f.NumVinculacion);

                            if (!f.IsFechaFinNull())
                                FechaFinAnt = f.FechaFin;
                            else
                                FechaFinAnt = DBNull.Value;

                            // Only a raise goes ahead. An existing basic of 1000 against a new
                            // 1100 continues, while 1100 against 1100 throws, which rolls back the
                            // open transaction and ends the run.
                            if (f.Basico < dBasicoIncremento)
                            {
                                GenerarIncrementoRetroActivo(f.NumVinculacion, f.VinculacionDet, dVinculacionDetActual, f.FechaIni, FechaFinAnt,
                                    dBasicoIncremento, sCodCargoEmpresa, sGrado, dtFechaIncremento, dtFechaActoAdministrativo, oCodActoAdministrativo, oNumeroActoAdministrativo,
                                    iCodNovedadVinculacion);
                            }
                            else
                                throw new ApplicationException("No existe Retroactivo, basico anterior mayor que el nuevo basico");
                        }

                        // The cast to DateTime throws when there is no pay date (DBNull.Value),
                        // and the catch turns that into a rollback and returned error text. With
                        // no loaded rows this is how the run ends.
                        FechaPago = (DateTime)_ProcBD.ObtenerMaxFechaPago(dNumVinculacion, "1, 4");
                        dSecuencia = Motor.SecuenciaCodigo("NovRetroActivo_TCL", "NumVinculacion", "SecuenciaNovRetroActivo", dNumVinculacion.ToString());
                        // The novelty is inserted as pending ("P") inside the last open
                        // transaction, which is committed just below.
                        _ProcBD.InsertarNovIncrementoRetro(dNumVinculacion, dSecuencia, dtFechaIncremento, (DateTime)FechaPago, DBNull.Value, oCodActoAdministrativo, dtFechaActoAdministrativo,
                           oNumeroActoAdministrativo, "P");

                        Motor.CommitTransaction();

                        return "Incremento Retroactivo  efectuado";
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception from the load, the loop or the final insert ends here.
                Motor.RollbackTransaction();
                return e.ToString();
            }
        }

        /// <summary>
        /// Chooses the increment path by the detail row's own latest pay date of types "1, 4". No
        /// pay, or a last pay before FechaIncremento, means the increment period is unpaid and goes
        /// to IncrementoRetroActivosSinPagos. A pay on or after the increment date sends the row to
        /// IncrementoRetroActivosConPagos. Example: a last pay at the end of month M and an
        /// increment on the first of M+1 take the unpaid path; an increment inside M takes the paid
        /// one.
        /// </summary>
        public void GenerarIncrementoRetroActivo(decimal Numvinculacion, decimal VinculacionDet, decimal VinculacionDetActual, DateTime FechaIni, object FechaFin,
            decimal Basico, string CargoIncremento, string GradoIncremento, DateTime FechaIncremento, Object FechaActoAdministrativo, Object CodActoAdministrativo,
            Object NumeroActoAdministrativo, int CodNovedadVinculacion)
        {
            object oFechaIni;

            using (ProcesosBD _ProcBD = new ProcesosBD(Motor))
            {

                oFechaIni = _ProcBD.ObtenerMaxFechaPagoRegDet(Numvinculacion, VinculacionDet, "1, 4");

                if (oFechaIni == DBNull.Value)
                    IncrementoRetroActivosSinPagos(Numvinculacion, VinculacionDet, VinculacionDetActual, oFechaIni, FechaIni, FechaFin,
                        Basico, CargoIncremento, GradoIncremento, FechaIncremento, FechaActoAdministrativo, CodActoAdministrativo, NumeroActoAdministrativo, CodNovedadVinculacion);
                else
                    if ((DateTime)oFechaIni < FechaIncremento)
                    IncrementoRetroActivosSinPagos(Numvinculacion, VinculacionDet, VinculacionDetActual, oFechaIni, FechaIni, FechaFin,
                        Basico, CargoIncremento, GradoIncremento, FechaIncremento, FechaActoAdministrativo, CodActoAdministrativo, NumeroActoAdministrativo, CodNovedadVinculacion);
                else
                    IncrementoRetroActivosConPagos(Numvinculacion, VinculacionDet, VinculacionDetActual, (DateTime)oFechaIni, FechaIni, FechaFin,
                        Basico, CargoIncremento, GradoIncremento, FechaIncremento, FechaActoAdministrativo, CodActoAdministrativo, NumeroActoAdministrativo, CodNovedadVinculacion);
            }

        }


        /// <summary>
        /// Handles a detail row paid on or after the increment date. The increment goes into a new
        /// detail numbered by NuevoVinculacionDet, and the source row is closed at the pay date or
        /// at the day before the increment. For the current row the new row's liquidation starts
        /// the day after FechaPago. For older rows it is left DBNull.
        /// </summary>
        public void IncrementoRetroActivosConPagos(Decimal NumVinculacion, Decimal VinculacionDet, Decimal VinculacionDetActual, DateTime FechaPago, DateTime FechaIni,
            Object FechaFin, decimal Basico, string CargoIncremento, string GradoIncremento, DateTime FechaIncremento, Object FechaActoAdministrativo,
            Object CodActoAdministrativo, Object NumeroActoAdministrativo, int CodNovedadVinculacion)
        {
            decimal dVinculacionDet;
            DateTime _FechaIni;
            DateTime _FechaFin;

            using (ProcesosBD _ProcBD = new ProcesosBD(Motor))
            {

                dVinculacionDet = _ProcBD.NuevoVinculacionDet(NumVinculacion);

                if (VinculacionDetActual == VinculacionDet)
                {

                    // Increment on or before the row's start: the source is closed at the pay date
                    // and the new row takes over the period.
                    if (FechaIncremento <= FechaIni)
                    {
                        _FechaIni = FechaPago;
                        _FechaFin = FechaPago;

                        // A planta novelty or an exact date match inserts a full increment record
                        // starting at FechaIncremento, with the acto, novelty and observation.
                        // Otherwise InsertarVinculacionDetEnTiempoxFechaIncremento keeps the row's
                        // own start and end with the new basic, cargo and grado.
                        if (_ProcBD.EsNovedadPlanta(NumVinculacion, VinculacionDet, 1) || FechaIncremento == FechaIni)
                            _ProcBD.InsertarVinculacionDet(NumVinculacion, VinculacionDet, dVinculacionDet, FechaIncremento, FechaFin, Basico, CargoIncremento, GradoIncremento, CodActoAdministrativo, FechaActoAdministrativo, NumeroActoAdministrativo,
                                _FechaFin.AddDays(1), DBNull.Value, CodNovedadVinculacion, oObs);
                        else
                            _ProcBD.InsertarVinculacionDetEnTiempoxFechaIncremento(NumVinculacion, VinculacionDet, dVinculacionDet, Basico, CargoIncremento, GradoIncremento, FechaIni,
                                FechaFin, _FechaFin.AddDays(1), VinculacionDet);

                        // The source is closed after the insert, with FechaPago as both the date
                        // and the text argument.
                        _ProcBD.CerrarVinculacionDet(NumVinculacion, VinculacionDet, _FechaIni, _FechaFin.ToShortDateString());
                        _ProcBD.BorrarEnTiempoVinculacionDetHistorico(NumVinculacion, VinculacionDet);
                    }
                    else
                    {
                        // Increment inside the row: the source ends the day before the increment,
                        // and the new row starts on the increment and liquidates from the day
                        // after FechaPago. Example: an increment on the 15th with pay through the
                        // 30th closes the source on the 14th and liquidates the new row from the
                        // day after the 30th.
                        _FechaIni = FechaIncremento.AddDays(-1);
                        _FechaFin = FechaPago;

                        _ProcBD.InsertarVinculacionDet(NumVinculacion, VinculacionDet, dVinculacionDet, FechaIncremento,
                        FechaFin, Basico, CargoIncremento, GradoIncremento, CodActoAdministrativo, FechaActoAdministrativo, NumeroActoAdministrativo,
                            FechaPago.AddDays(1).ToShortDateString(), DBNull.Value, CodNovedadVinculacion, oObs);

                        _ProcBD.CerrarVinculacionDet(NumVinculacion, VinculacionDet, _FechaIni, _FechaFin.ToShortDateString());
                    }


                }
                else
                {
                    // Older row: here the source is closed at the pay date before the new row is
                    // inserted, and the new row has no liquidation start.
                    if (FechaIncremento <= FechaIni)
                    {
                        _ProcBD.CerrarVinculacionDet(NumVinculacion, VinculacionDet, FechaPago, FechaPago.ToShortDateString());
                        _ProcBD.BorrarEnTiempoVinculacionDetHistorico(NumVinculacion, VinculacionDet);
                        if (_ProcBD.EsNovedadPlanta(NumVinculacion, VinculacionDet, 1) || FechaIncremento == FechaIni)
                           

                            _ProcBD.InsertarVinculacionDet(NumVinculacion, VinculacionDet, dVinculacionDet, FechaIncremento, FechaFin, Basico, CargoIncremento, GradoIncremento, CodActoAdministrativo,
                            FechaActoAdministrativo, NumeroActoAdministrativo, DBNull.Value, DBNull.Value,
                            CodNovedadVinculacion, oObs);
                        else
                            _ProcBD.InsertarVinculacionDetEnTiempoxFechaIncremento(NumVinculacion, VinculacionDet, dVinculacionDet, Basico, CargoIncremento, GradoIncremento,
                                FechaIni, FechaFin, DBNull.Value, VinculacionDet);

                    }
                    else
                    {
                        // Older row split inside its period: the source ends the day before the
                        // increment, and the new row starts on the increment.
                        _ProcBD.CerrarVinculacionDet(NumVinculacion, VinculacionDet, FechaIncremento.AddDays(-1), FechaPago.ToShortDateString());
                        _ProcBD.InsertarVinculacionDet(NumVinculacion, VinculacionDet, dVinculacionDet, FechaIncremento,
                            FechaFin, Basico, CargoIncremento, GradoIncremento, CodActoAdministrativo, FechaActoAdministrativo,
                            NumeroActoAdministrativo, DBNull.Value, DBNull.Value, CodNovedadVinculacion, oObs);
                    }
                }
            }

            NuevaVinculacionDet = dVinculacionDet;
        }

        /// <summary>
        /// Aborts when ExistenVariosTipoRegActivos reports several active detail rows for the link.
        /// Aplicar calls it for every loaded row.
        /// </summary>
        public void ValidarInformacionVinculacion(decimal NumVinculacion)
        {
            object oFechaIni;

            using (ProcesosBD _Vb = new ProcesosBD(Motor))
            {
                if (_Vb.ExistenVariosTipoRegActivos(NumVinculacion))
                    throw new ApplicationException("Error, Existen Varios Registros de detalles activos. NumVinculacion=" + NumVinculacion.ToString());
            }
        }


        /// <summary>
        /// Pre-checks for AplicarRetroActivos, in this order. An active detail must exist, since
        /// BuscarVinculacionDetActual returning 0 counts as none. Only one may be active. No detail
        /// may end before it starts or overlap another from FechaIncremento on. The hire date must
        /// be known and not after dtFechaIniR. That last check reads the field dtFechaIniR, not the
        /// argument, so an initializer must have run.
        /// </summary>
        public void ValidarInformacionVinculacionRetro(decimal NumVinculacion, string FechaIncremento)
        {
            object oFechaIniR;

            using (ProcesosBD oProcBD = new ProcesosBD(Motor))
            {
                if (oProcBD.BuscarVinculacionDetActual(NumVinculacion) == 0)
                    throw new ApplicationException("Error. No existe  registro de detalle activo. NumVinculacion=" + NumVinculacion.ToString());

                if (oProcBD.ExistenVariosTipoRegActivos(NumVinculacion))
                    throw new ApplicationException("Error. Existen varios registros de detalles activos. NumVinculacion=" + NumVinculacion.ToString());

                if (oProcBD.FechasVinculacionDetErroneas(NumVinculacion, FechaIncremento))
                    throw new ApplicationException("Error. Existen  detalles de vinculacion con fecha final menor que fecha inicial. NumVinculacion=" +
                        NumVinculacion.ToString());

                if (oProcBD.FechasVinculacionDetCruzadas(NumVinculacion, FechaIncremento))
                    throw new ApplicationException("Error. Existen detalles con problemas de cruces de Fechas. NumVinculacion=" + NumVinculacion.ToString());

                using (VinculacionDetBD oVDBD = new VinculacionDetBD(Motor))
                {
                    oFechaIniR = oVDBD.FechaIngresoEmpresa(NumVinculacion);
                    // A hire date equal to this fixed value counts as missing. The cast requires
                    // FechaIngresoEmpresa to return a DateTime.
                    if ((DateTime)oFechaIniR == new DateTime(1900, 1, 1))
                        throw new ApplicationException("Error. No se puede obtener Fecha Ingreso. NumVinculacion=" + NumVinculacion.ToString());

                    // A hire date later than the retroactive start fails, even by one day. Equal
                    // dates pass.
                    if (DateTime.Parse(oFechaIniR.ToString()) > dtFechaIniR)
                        throw new ApplicationException("Error. No se puede obtener Fecha Incremento menor a Fecha de Ingreso. NumVinculacion=" + NumVinculacion.ToString());

                }
            }
        }

        /// <summary>
        /// Handles a detail row whose increment period has no pay yet. If the increment falls on or
        /// before the row's start, the row is updated in place with the new basic, cargo and grado.
        /// Otherwise the row is split at the increment date, and the new row liquidates from the
        /// increment date itself.
        /// </summary>
        public void IncrementoRetroActivosSinPagos(Decimal NumVinculacion, Decimal VinculacionDet, Decimal VinculacionDetActual, object FechaPago, DateTime FechaIni,
                    Object FechaFin, decimal Basico, string CargoIncremento, string GradoIncremento, DateTime FechaIncremento, Object FechaActoAdministrativo,
                    Object CodActoAdministrativo, Object NumeroActoAdministrativo, int CodNovedadVinculacion)
        {
            decimal dVinculacionDet;
            DateTime _FechaIni;
            DateTime _FechaFin;

            using (ProcesosBD _ProcBD = new ProcesosBD(Motor))
            {

                dVinculacionDet = _ProcBD.NuevoVinculacionDet(NumVinculacion);

                if (VinculacionDetActual == VinculacionDet)
                {
                    if (FechaIncremento <= FechaIni)
                    {
                        _FechaIni = FechaIni;
                        _FechaFin = FechaIni;



                        // In-place update: no new row is inserted in this branch.
                        _ProcBD.ActualizarDatosIncrementosRetroActivos(NumVinculacion, VinculacionDet, Basico, CargoIncremento, GradoIncremento);
                    }
                    else
                    {
                        _FechaIni = FechaIncremento.AddDays(-1);
                        _FechaFin = FechaIncremento.AddDays(-1);
                    }

                    // True exactly when the increment falls after the row's start, which is the
                    // split case of the branch above. Then _FechaFin is the day before the
                    // increment, so the liquidation start _FechaFin plus one day is the increment
                    // date.
                    if (FechaIni < FechaIncremento)
                    {
                        _ProcBD.InsertarVinculacionDet(NumVinculacion, VinculacionDet, dVinculacionDet, FechaIncremento, FechaFin, Basico,
                            CargoIncremento, GradoIncremento, CodActoAdministrativo, FechaActoAdministrativo, NumeroActoAdministrativo,
                            _FechaFin.AddDays(1).ToShortDateString(), FechaFin, CodNovedadVinculacion, oObs);

                        // The source is closed the day before the increment, after the new row has
                        // been inserted.
                        _ProcBD.CerrarVinculacionDet(NumVinculacion, VinculacionDet, _FechaIni, _FechaFin.ToShortDateString());
                    }


                }
                else
                {
                    // Older row: an increment on or before its start updates it in place.
                    // Otherwise the source is closed the day before the increment, and a new row
                    // starts and liquidates on the increment date.
                    if (FechaIncremento <= FechaIni)
                        _ProcBD.ActualizarDatosIncrementosRetroActivos(NumVinculacion, VinculacionDet, Basico, CargoIncremento, GradoIncremento);
                    else
                    {
                        // FechaPago may be DBNull.Value here, when there has been no pay yet, and
                        // is passed to CerrarVinculacionDet as it is.
                        _ProcBD.CerrarVinculacionDet(NumVinculacion, VinculacionDet, FechaIncremento.AddDays(-1), FechaPago);

                        _ProcBD.InsertarVinculacionDet(NumVinculacion, VinculacionDet, dVinculacionDet, FechaIncremento, FechaFin, Basico,
                            CargoIncremento, GradoIncremento, CodActoAdministrativo, FechaActoAdministrativo, NumeroActoAdministrativo,
                            FechaIncremento.ToShortDateString(), FechaFin, CodNovedadVinculacion, oObs);
                    }
                
                }
            }

            NuevaVinculacionDet = dVinculacionDet;
        }

        /// <summary>
        /// Formats a number for SQL text: parsed with the current culture, written with the
        /// invariant one. Example: under a culture with a decimal comma, "1500,5" becomes 1500.5
        /// and is written "1500.5". A boxed decimal passes straight through. DBNull.Value throws
        /// InvalidCastException, so the builders test for it before calling.
        /// </summary>
        private static string Numero(object valor)
        {
            return Convert.ToDecimal(valor, CultureInfo.CurrentCulture).ToString(CultureInfo.InvariantCulture);
        }
        #endregion Metodos
    }
}
