/*
 * Reads pension benefit process data through an Entity Framework context built from the database
 * engine given to the constructor and released in Dispose. Most methods look up one row or list by
 * code and return null or an empty list when nothing matches.
 * SeleccionarProcesoPasoPensionSiguiente walks the ordered step catalogue forward or backward. Two
 * methods run raw SQL, collecting their values through Motor.CrearParamEF into a parameter list
 * that is passed along with the query text.
 */
using System.Collections.Generic;
using System.Linq;
using System.Linq.Dynamic.Core;
using EvbeLio.CL.Modelo;
using EvbeLio.FM.Modelo;
using EVROLIN.HG.BD;
using EvbeLio.PE.BD.Contexto;
using EvbeLio.PE.Modelo;
using System.Data.Entity;
using EvbeLio.HG.Modelo;
using FendaNo.Modelo.PE;
using EnumEstadoPaso = EvbeLio.PE.Modelo.EnumEstadoPaso;

namespace EvbeLio.PE.BD
{
  public class ProcesoPrestacionPensionBD : BaseBD
  {
    /// <summary>
    /// Created per instance from the same engine as the base class; every query in this class goes
    /// through it.
    /// </summary>
    PEPrestacionContexto _contexto;
    public ProcesoPrestacionPensionBD(Motor MotorBD) : base(MotorBD)
    {

      _contexto = new PEPrestacionContexto(this.Motor);
    }

    protected override void Dispose(bool disposing)
    {
      // The managed context is disposed only on an explicit Dispose, but the reference is cleared
      // in both paths.
      if (disposing)
      {
        _contexto.Dispose();
      }

      _contexto = null;
      base.Dispose(disposing);
    }

    public List<ProcesoPasoPension_MPE> SeleccionarProcesoPasos()
    {
      var pasos = _contexto.ProcesoPasoPension_MPE.Select(PP => PP).ToList();
      return pasos;
    }

    public ProcesoPasoPension_MPE SeleccionarProcesoPasoPensionSiguiente(decimal codProcesoPasoPension, EnumEstadoPaso estadoPaso)
    {
      // The sort is a Dynamic LINQ string, so the direction is chosen by swapping the text rather
      // than the method.
      string ORDER = "ORDEN ASC";
      if (estadoPaso == EnumEstadoPaso.Retroceso)
        ORDER = "ORDEN DESC";
      // All steps are loaded, sorted by ORDEN, and the one right after the current code is taken.
      // For example, with codes A, B and C at ORDEN 1, 2 and 3 and current B, a forward move gives
      // C and Retroceso gives A. An unknown code or the last step in that direction yields null.
      var paso = _contexto.ProcesoPasoPension_MPE.OrderBy(ORDER).ToList().SkipWhile(x => x.CODPROCESOPASOPENSION != codProcesoPasoPension).Skip(1).FirstOrDefault();
      return paso;
    }


    public List<ProcesoPrestacionPension_MPE> SeleccionarProcesoPrestacion(decimal codPrestacion)
    {
      var paso = _contexto.ProcesoPrestacionPension_MPE.Where(x => x.CODPRESTACION == codPrestacion).ToList();
      return paso;
    }

    public ProcesoPrestacionPension_MPE Seleccionar(decimal codProcesoPrestacionPension)
    {
      var paso = _contexto.ProcesoPrestacionPension_MPE.FirstOrDefault(x => x.CODPROCESOPRESTACIONPENSION == codProcesoPrestacionPension);
      return paso;
    }

    public EstadoPrestacionPension_MPE SeleccionarEstadoPension(decimal codEstadoPrestacionPension)
    {
      var paso = _contexto.EstadoPrestacionPension_MPE.FirstOrDefault(x => x.CODESTADOPRESTACIONPENSION == codEstadoPrestacionPension);
      return paso;
    }

    public PrestacionInfo_MPE SeleccionarPrestacionInfo(decimal codPrestacion)
    {
      var paso = _contexto.PrestacionInfo_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
      return paso;
    }

    public bool ExisteApoderado(decimal codPrestacion)
    {
      var apoderado = _contexto.PensionRepresenLegal_MPE.Any(x => x.CODPRESTACION == codPrestacion);
      return apoderado;
    }

    public PensionRepresenLegal_MPE SeleccionarAuxilioApoderado(decimal codPrestacion)
    {
      var apoderado = _contexto.PensionRepresenLegal_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
      return apoderado;
    }

    public PrestacionPension_MPE SeleccionarPrestacionPension(decimal codPrestacion)
    {
      var apoderado = _contexto.PrestacionPension_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
      return apoderado;
    }

    public TipoDocumento_MPP SeleccionarTipoDocumento(decimal codTipoDocumento)
    {
      var tipoDocumento = _contexto.TipoDocumento_MPP.FirstOrDefault(x => x.CODTIPODOCUMENTO == codTipoDocumento);
      return tipoDocumento;
    }


    public TipoPension_MPE SeleccionarTipoPension(decimal codTipoPension)
    {
      var tipoPension = _contexto.TipoPension_MPE.FirstOrDefault(x => x.CODTIPOPENSION == codTipoPension);
      return tipoPension;
    }
    /// <summary>
    /// Solicitudes de pensión del empleado con ese documento, cada una con su último paso; el tipo de trámite
    /// filtra solo cuando viene. Un usuario externo ve solo las que él solicitó.
    /// </summary>
    public List<FendaNo.Modelo.PE.TO.ProcesoPrestacionPension_TO> CargarProcesoPrestacionFiltro(decimal? codTipoTramite, decimal codTipoDocumento, string numeroDocumento, UsuarioExterno_M usuarioExterno = null)
    {
      // Each CrearParamEF call adds a value to this list and puts its placeholder into the SQL
      // text.
      var parametros = new List<object>();
      var consulta = $@"
SELECT
PP.CODPRESTACION CodPrestacion
, TT.TIPOTRAMITEPENSION TipoTramite
, TP.TIPOPENSION TipoPension
, PS.PROCESOPASOPENSION ProcesoPaso
, EP.ESTADOPRESTACIONPENSION Estado
, PR.FECHA Fecha
, EM.NUMDOCUMENTO NumeroDocumento
, P.RADICADOPOROFICIO RadicadoPorOficio
, P.RADICADOPOROFICIONIT RadicadoPorOficioNit
FROM PRESTACIONPENSION_TPE PP
INNER JOIN PRESTACION_TPE P ON P.CODPRESTACION = PP.CODPRESTACION
INNER JOIN EMPLEADO_TPP EM ON EM.CODEMPLEADO = P.CODEMPLEADO
INNER JOIN PROCESOPRESTACIONPENSION_TPE PR ON PR.CODPRESTACION = PP.CODPRESTACION
INNER JOIN PROCESOPASOPENSION_TPE PS ON PS.CODPROCESOPASOPENSION = PR.CODPROCESOPASOPENSION
INNER JOIN TIPOTRAMITEPENSION_TPE TT ON TT.CODTIPOTRAMITEPENSION = PP.CODTIPOTRAMITEPENSION
INNER JOIN TIPOPENSION_TPE TP ON TP.CODTIPOPENSION = PP.CODTIPOPENSION
INNER JOIN ESTADOPRESTACIONPENSION_TPE EP ON EP.CODESTADOPRESTACIONPENSION = PP.CODESTADOPRESTACIONPENSION
WHERE EM.CODTIPODOCUMENTO = {Motor.CrearParamEF(parametros, codTipoDocumento)}
AND EM.NUMDOCUMENTO = {Motor.CrearParamEF(parametros, numeroDocumento)}
AND PR.CODPROCESOPRESTACIONPENSION = (SELECT MAX(PR2.CODPROCESOPRESTACIONPENSION) FROM PROCESOPRESTACIONPENSION_TPE PR2 WHERE PR2.CODPRESTACION = PP.CODPRESTACION)";

      // With no trámite type, requests of all types are returned.
      if (codTipoTramite != null)
        consulta += $@"
AND PP.CODTIPOTRAMITEPENSION = {Motor.CrearParamEF(parametros, codTipoTramite.Value)}";

      if (usuarioExterno != null && usuarioExterno.UsuarioExterno != null)
      {
        // Como en las prestaciones económicas: el solicitante es el documento numérico del usuario externo (0 si no lo es).
        decimal codSolicitante;
        // If the document is not numeric, TryParse fails and sets codSolicitante to 0, so the
        // filter matches solicitor 0.
        decimal.TryParse(usuarioExterno.UsuarioExterno.NUMERODOCUMENTO, out codSolicitante);
        consulta += $@"
AND PP.CODSOLICITANTE = {Motor.CrearParamEF(parametros, codSolicitante)}";
      }

      // Newest requests come first.
      consulta += " ORDER BY PP.FECHASOLICITUD DESC";
      return _contexto.Database.SqlQuery<FendaNo.Modelo.PE.TO.ProcesoPrestacionPension_TO>(consulta, parametros.ToArray()).ToList();
    }

    /// <summary>
    /// Verdadero si el empleado tiene una solicitud de pensión de ese tipo de trámite en un estado que no es final.
    /// </summary>
    public bool ExisteSolicitudPrestacionEnCurso(decimal codEmpleado, decimal codTipoTramitePension)
    {
      var parametros = new List<object>();
      // Selects the literal 1 as a number for each matching row, so only whether a row exists
      // matters.
      string consulta = $@"
                SELECT {Motor.Sql.ConvNumber("1")}
                FROM PRESTACIONPENSION_TPE PP
                INNER JOIN PRESTACION_TPE P ON P.CODPRESTACION = PP.CODPRESTACION
                INNER JOIN ESTADOPRESTACIONPENSION_TPE EP ON EP.CODESTADOPRESTACIONPENSION = PP.CODESTADOPRESTACIONPENSION
                WHERE P.CODEMPLEADO = {Motor.CrearParamEF(parametros, codEmpleado)}
                AND PP.CODTIPOTRAMITEPENSION = {Motor.CrearParamEF(parametros, codTipoTramitePension)}
                AND EP.ESESTADOFINAL <> 'S'";
      // With no rows, FirstOrDefault gives a null decimal? and the method returns false. Any open
      // request gives 1 and returns true.
      return _contexto.Database.SqlQuery<decimal?>(consulta, parametros.ToArray()).FirstOrDefault().HasValue;
    }
  }
}
