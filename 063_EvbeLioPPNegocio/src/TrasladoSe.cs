/*
 * Looks up employees and their active employment data and reports each result through one shared
 * response object. The constructor clears that object's error list; each method then writes its
 * status, data and errors into it and returns the same instance. One lookup checks by document
 * number through an entity context. Two lookups build the same hand-written SQL query, adjusted
 * for Oracle or another engine, filtered by employee code or by document number, and load it as
 * raw data. A last query lists every employee with an active link for swap comparisons. Every
 * method catches exceptions and turns them into an error message with a false status.
 */
using System;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using EvbeLio.PP.Datos;
using EvbeLio.PP.Entidades;
using EvbeLio.PP.Interfaces;
using EvbeLio.PP.Proceso;
using EvbeLio.PP.Recursos;

namespace EvbeLio.PP.Negocio
{
    /// <summary>
    /// Each public method ends in one of two ways: a filled response, or an appended error with
    /// Estado set to false. No method throws.
    /// </summary>
    public class TrasladoSe : ITrasladoSe
    {
        /// <summary>
        /// Supplies Motor, the database engine used both to open the entity context and to build
        /// raw commands and parameters.
        /// </summary>
        private readonly HumanoDbContext _contexto;
        /// <summary>
        /// Holds state across calls: this class clears Errores only in the constructor, so on a
        /// reused instance the errors from an earlier failed call stay in the list.
        /// </summary>
        private readonly IResponseService _responseService;
        private readonly IExceptionHandler _exceptionHandler;

        /// <summary>
        /// All three dependencies are stored as given; no null checks are done here.
        /// </summary>
        public TrasladoSe(HumanoDbContext contexto, IResponseService responseService, IExceptionHandler exceptionHandler)
        {
            _contexto = contexto;
            _responseService = responseService;
            _exceptionHandler = exceptionHandler;
            // Starts every instance with an empty error list, so a new service never returns
            // errors left in an injected response object.
            _responseService.Errores.Clear();
        }

        /// <summary>
        /// If a record exists, the result depends on CODESTADOEMPLEADO. When it equals 1, the
        /// response carries the entity with the third argument 1. For any other value it is a true
        /// response with a rejection message and 0. If no record matches, a resource error message
        /// is added and the status is set to false.
        /// </summary>
        public async Task<IResponseService> ExisteEmpleadoPorNumDocumento(string numDocumento)
        {
            try
            {
                // The context is built from the same Motor as _contexto and is disposed when the
                // block ends, on the return path or on an exception.
                using (var ppContext = new PPContext(_contexto.Motor))
                {
                    // FirstOrDefault takes one matching row or null. With duplicate document
                    // numbers, which row comes back is not defined by any ordering here.
                    var registro = ppContext.Empleado_TPP.Where(x => x.NUMDOCUMENTO == numDocumento).FirstOrDefault();

                    if (registro != null)
                    {
                        // A found record whose status is not 1 still sets the response status to
                        // true. Callers must check the data or the third argument to tell it apart
                        // from a permitted employee.
                        if(registro.CODESTADOEMPLEADO == 1)
                            _responseService.EstablecerRespuesta(true, await Task.FromResult(registro), 1);
                        else
                            _responseService.EstablecerRespuesta(true, "Acceso no permitido, empleado desvinculado de la entidad.", 0);
                    }
                    else
                    {
                        // The message text comes from the Messages resource under the key
                        // RecordNotFound.
                        _responseService.Errores.Add(ResourceHandler.GetValueResource(RecursosEnum.ResourceName.Messages, "RecordNotFound"));
                        _responseService.Estado = false;
                    }

                    return _responseService;
                }
            }
            catch (Exception exception)
            {
                // Any exception, from building the context or from the query, ends up as a message
                // from the exception handler, not as a thrown exception.
                _responseService.Errores.Add(_exceptionHandler.GetMessage(exception));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// Returns the raw result of a multi-join query for one employee code. It gives one row per
        /// active link (CODVINCULACIONESTADO = 1) and per detail row with TIPOREG = 2. An employee
        /// with no such link, or a missing required joined row, gives an empty result, not an
        /// error.
        /// </summary>
        public async Task<IResponseService> ObtenerInformacionPorCodEmpleado(decimal CodEmpleado)
        {
            try
            {
                // This context is created and disposed here, but the query below runs through
                // commands from _contexto.Motor.
                using (var ppContext = new PPContext(_contexto.Motor))
                {
                    // The connection comes from Motor and is passed to CrearCommand, so the
                    // command runs on it.
                    var cnBD = _contexto.Motor.CrearConnection();
                    IDbCommand dc;
 
                    using (dc = _contexto.Motor.CrearCommand(cnBD))
                    {
                        // EDAD subtracts only the year parts, so it ignores whether the birthday
                        // has passed. Born 30 calendar years before the current one, a person
                        // reads 30 even a day before turning 30. The CASE expressions prefer the
                        // ENCARGO columns (cost centre, job, grade) when they are not null, and
                        // the continuity company over CODEMPRESA. FECHALLEGADA takes the earliest
                        // FECHAINI at the current cost centre, counting only rows after the latest
                        // TIPOREG=1 row at a different centre. Example: A from t1, B from t2
                        // (TIPOREG 1), A from t3, gives t3. With no such row, every row at that
                        // centre counts, giving t1.
                        dc.CommandText = @"SELECT 
                                    E.NUMDOCUMENTO,
                                    E.APELLIDO1, E.APELLIDO2,
                                    E.NOMBRE1, E.NOMBRE2,
                                    E.FECHANACIMIENTO,
                                    " + (_contexto.Motor.Certificado.TipoBD.Equals(EVROLIN.HG.BD.EnumTipoBD.Oracle) ? "(EXTRACT(YEAR FROM SYSDATE) - EXTRACT(YEAR FROM E.FECHANACIMIENTO))" : "(YEAR(GETDATE()) - YEAR(E.FECHANACIMIENTO))") + @" EDAD,
                                    E.SEXO,
                                    C1.CIUDAD LUGARNACIMIENTO,
                                    EC.ESTADOCIVIL,
                                    C2.CIUDAD CIUDADRESIDENCIA,
                                    F.NUMDOCUMENTO NUMDOCUMENTOCONYUGE,
                                    F.EMPLEADO NOMBRECONYUGE,
                                    E.TELEFONO,
                                    E.MOVIL CELULAR,
                                    E.EMAIL,
                                    PR.PROFESION,
                                    ES.ESQUEMA,
                                    V.FECHAINGRESOEMPRESA FECHAINGRESO,
                                    CC.CODCENTROCOSTO CODESTABLECIMIENTOACTUAL,
                                    CC.CENTROCOSTO ESTABLECIMIENTOACTUAL,
                                    (CASE WHEN VD.CODCENTROCOSTOENCARGO IS NOT NULL THEN 
                                            (SELECT
                                                MIN(VD2.FECHAINI)
                                                FROM
                                                    vinculaciondet_tpp vd2
                                                WHERE
                                                    vd2.codempleado = V.CODEMPLEADO
                                                    AND   vd2.numvinculacion = V.NUMVINCULACION
                                                    AND   vd2.codcentrocostoENCARGO = VD.CODCENTROCOSTOENCARGO
                                                    AND 1 = (CASE WHEN (SELECT MAX(VD3.FECHAINI) FROM VINCULACIONDET_TPP VD3 WHERE VD3.NUMVINCULACION=VD2.NUMVINCULACION AND VD3.CODCENTROCOSTOENCARGO != VD2.CODCENTROCOSTOENCARGO AND VD3.TIPOREG=1) IS NULL THEN 1
                                                        WHEN  VD2.FECHAINI > (SELECT MAX(VD3.FECHAINI) FROM VINCULACIONDET_TPP VD3 WHERE VD3.NUMVINCULACION=VD2.NUMVINCULACION AND VD3.CODCENTROCOSTOENCARGO != VD2.CODCENTROCOSTOENCARGO AND VD3.TIPOREG=1) THEN 1 
                                                        ELSE 0 
                                                    END)) 
                                        ELSE 
                                            (SELECT
                                                    MIN(VD2.FECHAINI)
                                                FROM
                                                    vinculaciondet_tpp vd2
                                                WHERE
                                                    vd2.codempleado = V.CODEMPLEADO
                                                    AND   vd2.numvinculacion = V.NUMVINCULACION
                                                    AND   vd2.codcentrocosto = VD.CODCENTROCOSTO
                                                    AND 1 = (CASE WHEN (SELECT MAX(VD3.FECHAINI) FROM VINCULACIONDET_TPP VD3 WHERE VD3.NUMVINCULACION=VD2.NUMVINCULACION AND VD3.CODCENTROCOSTO != VD2.CODCENTROCOSTO AND VD3.TIPOREG=1) IS NULL THEN 1
                                                                    WHEN  VD2.FECHAINI > (SELECT MAX(VD3.FECHAINI) FROM VINCULACIONDET_TPP VD3 WHERE VD3.NUMVINCULACION=VD2.NUMVINCULACION AND VD3.CODCENTROCOSTO != VD2.CODCENTROCOSTO AND VD3.TIPOREG=1) THEN 1 
                                                                    ELSE 0 
                                                    END))
                                        END) FECHALLEGADA,
                                    CE.CODCARGOEMPRESA,
                                    CE.CARGOEMPRESA CARGO,
                                    (CASE WHEN VD.GRADOENCARGO IS NOT NULL THEN VD.GRADOENCARGO ELSE VD.GRADO END) GRADO, VD.CODNIVELCONTRATACION,
                                    CASE WHEN V.CODEMPRESACONTINUIDAD IS NOT NULL THEN V.CODEMPRESACONTINUIDAD ELSE V.CODEMPRESA END CODSECCIONALACTUAL,
									EM.EMPRESA SECCIONALACTUAL
                                 FROM EMPLEADO_TPP E
                                    INNER JOIN VINCULACION_TPP V ON V.CODEMPLEADO = E.CODEMPLEADO AND V.CODVINCULACIONESTADO = 1
                                    INNER JOIN VINCULACIONDET_TPP VD ON VD.CODEMPLEADO = V.CODEMPLEADO AND VD.NUMVINCULACION = V.NUMVINCULACION AND TIPOREG = 2
                                    INNER JOIN CIUDAD_TH C1 ON C1.CODCIUDAD = E.CODCIUDADNACIMIENTO
                                    INNER JOIN CIUDAD_TH C2 ON C2.CODCIUDAD = E.CODCIUDADRESIDENCIA
                                    INNER JOIN ESTADOCIVIL_TPP EC ON EC.CODESTADOCIVIL = E.CODESTADOCIVIL
                                    LEFT JOIN FAMILIAR_VUPP F ON F.CODEMPLEADO = E.CODEMPLEADO AND CODPARENTESCO IN(5, 6)--PARENTESCO ESPOSO ESPOSA
                                    LEFT JOIN PROFESION_TPP PR ON PR.CODPROFESION = E.CODPROFESION
                                    INNER JOIN ESQUEMA_TCL ES ON ES.CODESQUEMA = VD.CODESQUEMA
                                    INNER JOIN CENTROCOSTO_TPP CC ON CC.CODCENTROCOSTO = (CASE WHEN VD.CODCENTROCOSTOENCARGO IS NOT NULL THEN VD.CODCENTROCOSTOENCARGO ELSE VD.CODCENTROCOSTO END)
                                    INNER JOIN CARGOEMPRESA_TPP CE ON CE.CODCARGOEMPRESA = (CASE WHEN VD.CODENCARGO IS NOT NULL THEN VD.CODENCARGO ELSE VD.CODCARGOEMPRESA END)
                                    LEFT JOIN EMPRESA_TPP EM ON EM.CODEMPRESA = (CASE WHEN V.CODEMPRESACONTINUIDAD IS NOT NULL THEN V.CODEMPRESACONTINUIDAD ELSE V.CODEMPRESA END)
                                 WHERE
                                    1 = 1
                                    AND E.CODEMPLEADO =" + _contexto.Motor.CrearParam(dc, "CodEmpleado", CodEmpleado);
                    }

                    // Task.FromResult wraps a value that CargarDatos has already loaded, so the
                    // query runs synchronously on this thread and the await completes at once. The
                    // third argument is 0 whatever the row count.
                    _responseService.EstablecerRespuesta(true, await Task.FromResult(_contexto.Motor.CargarDatos(dc)), 0);
                    return _responseService;
                }
            }
            catch (Exception exception)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(exception));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// Runs the same query text and column set as ObtenerInformacionPorCodEmpleado, but filters
        /// on E.NUMDOCUMENTO through a parameter named NumDocumento. Any change to the select list
        /// or the joins must be made in both methods to keep their results alike.
        /// </summary>
        public async Task<IResponseService> ObtenerInformacionPorNumDocumento(string numDocumento)
        {
            try
            {
                using (var ppContext = new PPContext(_contexto.Motor))
                {
                    var cnBD = _contexto.Motor.CrearConnection();
                    IDbCommand dc;

                    using (dc = _contexto.Motor.CrearCommand(cnBD))
                    {
                        // As in the code-based query, the LEFT JOIN to FAMILIAR_VUPP can repeat an
                        // employee row once for each matching relative. The INNER JOINs to city,
                        // civil status, scheme, cost centre and job drop employees that lack any
                        // of those rows.
                        dc.CommandText = @"SELECT 
                                    E.NUMDOCUMENTO,
                                    E.APELLIDO1, E.APELLIDO2,
                                    E.NOMBRE1, E.NOMBRE2,
                                    E.FECHANACIMIENTO,
                                    " + (_contexto.Motor.Certificado.TipoBD.Equals(EVROLIN.HG.BD.EnumTipoBD.Oracle) ? "(EXTRACT(YEAR FROM SYSDATE) - EXTRACT(YEAR FROM E.FECHANACIMIENTO))" : "(YEAR(GETDATE()) - YEAR(E.FECHANACIMIENTO))") + @" EDAD,
                                    E.SEXO,
                                    C1.CIUDAD LUGARNACIMIENTO,
                                    EC.ESTADOCIVIL,
                                    C2.CIUDAD CIUDADRESIDENCIA,
                                    F.NUMDOCUMENTO NUMDOCUMENTOCONYUGE,
                                    F.EMPLEADO NOMBRECONYUGE,
                                    E.TELEFONO,
                                    E.MOVIL CELULAR,
                                    E.EMAIL,
                                    PR.PROFESION,
                                    ES.ESQUEMA,
                                    V.FECHAINGRESOEMPRESA FECHAINGRESO,
                                    CC.CODCENTROCOSTO CODESTABLECIMIENTOACTUAL,
                                    CC.CENTROCOSTO ESTABLECIMIENTOACTUAL,
                                    (CASE WHEN VD.CODCENTROCOSTOENCARGO IS NOT NULL THEN 
                                            (SELECT
                                                MIN(VD2.FECHAINI)
                                                FROM
                                                    vinculaciondet_tpp vd2
                                                WHERE
                                                    vd2.codempleado = V.CODEMPLEADO
                                                    AND   vd2.numvinculacion = V.NUMVINCULACION
                                                    AND   vd2.codcentrocostoENCARGO = VD.CODCENTROCOSTOENCARGO
                                                    AND 1 = (CASE WHEN (SELECT MAX(VD3.FECHAINI) FROM VINCULACIONDET_TPP VD3 WHERE VD3.NUMVINCULACION=VD2.NUMVINCULACION AND VD3.CODCENTROCOSTOENCARGO != VD2.CODCENTROCOSTOENCARGO AND VD3.TIPOREG=1) IS NULL THEN 1
                                                        WHEN  VD2.FECHAINI > (SELECT MAX(VD3.FECHAINI) FROM VINCULACIONDET_TPP VD3 WHERE VD3.NUMVINCULACION=VD2.NUMVINCULACION AND VD3.CODCENTROCOSTOENCARGO != VD2.CODCENTROCOSTOENCARGO AND VD3.TIPOREG=1) THEN 1 
                                                        ELSE 0 
                                                    END)) 
                                        ELSE 
                                            (SELECT
                                                    MIN(VD2.FECHAINI)
                                                FROM
                                                    vinculaciondet_tpp vd2
                                                WHERE
                                                    vd2.codempleado = V.CODEMPLEADO
                                                    AND   vd2.numvinculacion = V.NUMVINCULACION
                                                    AND   vd2.codcentrocosto = VD.CODCENTROCOSTO
                                                    AND 1 = (CASE WHEN (SELECT MAX(VD3.FECHAINI) FROM VINCULACIONDET_TPP VD3 WHERE VD3.NUMVINCULACION=VD2.NUMVINCULACION AND VD3.CODCENTROCOSTO != VD2.CODCENTROCOSTO AND VD3.TIPOREG=1) IS NULL THEN 1
                                                                    WHEN  VD2.FECHAINI > (SELECT MAX(VD3.FECHAINI) FROM VINCULACIONDET_TPP VD3 WHERE VD3.NUMVINCULACION=VD2.NUMVINCULACION AND VD3.CODCENTROCOSTO != VD2.CODCENTROCOSTO AND VD3.TIPOREG=1) THEN 1 
                                                                    ELSE 0 
                                                    END))
                                        END) FECHALLEGADA,
                                    CE.CODCARGOEMPRESA,
                                    CE.CARGOEMPRESA CARGO,
                                    (CASE WHEN VD.GRADOENCARGO IS NOT NULL THEN VD.GRADOENCARGO ELSE VD.GRADO END) GRADO, VD.CODNIVELCONTRATACION,
                                    CASE WHEN V.CODEMPRESACONTINUIDAD IS NOT NULL THEN V.CODEMPRESACONTINUIDAD ELSE V.CODEMPRESA END CODSECCIONALACTUAL,
									EM.EMPRESA SECCIONALACTUAL
                                 FROM EMPLEADO_TPP E
                                    INNER JOIN VINCULACION_TPP V ON V.CODEMPLEADO = E.CODEMPLEADO AND V.CODVINCULACIONESTADO = 1
                                    INNER JOIN VINCULACIONDET_TPP VD ON VD.CODEMPLEADO = V.CODEMPLEADO AND VD.NUMVINCULACION = V.NUMVINCULACION AND TIPOREG = 2
                                    INNER JOIN CIUDAD_TH C1 ON C1.CODCIUDAD = E.CODCIUDADNACIMIENTO
                                    INNER JOIN CIUDAD_TH C2 ON C2.CODCIUDAD = E.CODCIUDADRESIDENCIA
                                    INNER JOIN ESTADOCIVIL_TPP EC ON EC.CODESTADOCIVIL = E.CODESTADOCIVIL
                                    LEFT JOIN FAMILIAR_VUPP F ON F.CODEMPLEADO = E.CODEMPLEADO AND CODPARENTESCO IN(5, 6)--PARENTESCO ESPOSO ESPOSA
                                    LEFT JOIN PROFESION_TPP PR ON PR.CODPROFESION = E.CODPROFESION
                                    INNER JOIN ESQUEMA_TCL ES ON ES.CODESQUEMA = VD.CODESQUEMA
                                    INNER JOIN CENTROCOSTO_TPP CC ON CC.CODCENTROCOSTO = (CASE WHEN VD.CODCENTROCOSTOENCARGO IS NOT NULL THEN VD.CODCENTROCOSTOENCARGO ELSE VD.CODCENTROCOSTO END)
                                    INNER JOIN CARGOEMPRESA_TPP CE ON CE.CODCARGOEMPRESA = (CASE WHEN VD.CODENCARGO IS NOT NULL THEN VD.CODENCARGO ELSE VD.CODCARGOEMPRESA END)
                                    LEFT JOIN EMPRESA_TPP EM ON EM.CODEMPRESA = (CASE WHEN V.CODEMPRESACONTINUIDAD IS NOT NULL THEN V.CODEMPRESACONTINUIDAD ELSE V.CODEMPRESA END)
                                 WHERE
                                    1 = 1
                                    AND E.NUMDOCUMENTO =" + _contexto.Motor.CrearParam(dc, "NumDocumento", numDocumento);
                    }

                    // Same response handling as the code-based lookup: status true, the loaded
                    // data, and 0 as the third argument.
                    _responseService.EstablecerRespuesta(true, await Task.FromResult(_contexto.Motor.CargarDatos(dc)), 0);
                    return _responseService;
                }
            }
            catch (Exception exception)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(exception));
                _responseService.Estado = false;
                return _responseService;
            }
        }
        /// <summary>
        /// Lists every employee with an active link (CODVINCULACIONESTADO = 1) joined to its detail
        /// rows with TIPOREG = 2. It does not filter on the employee's own status or on any one
        /// employee.
        /// </summary>
        public async Task<IResponseService> ObtenerInformacionDeUsuariosParaPermuta()
        {
            try
            {
                using (var ppContext = new PPContext(_contexto.Motor))
                {
                    // The join on the anonymous pair CODEMPLEADO and NUMVINCULACION ties a detail
                    // row to the exact active link, not just to the employee. An employee with
                    // several matching detail rows appears once per row.
                    var informacion = await Task.FromResult((from e in ppContext.Empleado_TPP
                                                       join v in ppContext.Vinculacion_TPP.Where(x => x.CODVINCULACIONESTADO == 1)
                                                       on e.CODEMPLEADO equals v.CODEMPLEADO
                                    join vd in ppContext.VinculacionDetalle_TPP.Where(x => x.TIPOREG == 2)
                                    on new { v.CODEMPLEADO, v.NUMVINCULACION } equals new { vd.CODEMPLEADO, vd.NUMVINCULACION }
                                    select new
                                    {
                                        // Regular and ENCARGO values are both returned unresolved,
                                        // so callers must choose between them. The SQL queries
                                        // above resolve this with CASE and prefer the ENCARGO
                                        // value.
                                        e.CODEMPLEADO,
                                        e.NUMDOCUMENTO,
                                        e.APELLIDO1,
                                        e.APELLIDO2,
                                        e.NOMBRE1,
                                        e.NOMBRE2,
                                        e.SEXO,
                                        e.FECHANACIMIENTO,
                                        vd.CODCARGOEMPRESA,
                                        vd.CODENCARGO,
                                        vd.GRADO,
                                        vd.GRADOENCARGO,
                                        vd.CODCENTROCOSTO,
                                        vd.CODCENTROCOSTOENCARGO,
                                        vd.CODNIVELCONTRATACION
                                    }).ToList());
                    // The third argument is the number of projected rows. ToList has already run
                    // the query, so Count() just reads the list size.
                    _responseService.EstablecerRespuesta(true, informacion, informacion.Count());
                }
            }
            catch (Exception exception)
            {
                // Unlike the other methods, this catch does not return; control falls through to
                // the shared return below.
                _responseService.Errores.Add(_exceptionHandler.GetMessage(exception));
                _responseService.Estado = false;
            }
            // The single return after try/catch gives back the same response object on success and
            // on failure.
            return _responseService;
        }
    }
}
