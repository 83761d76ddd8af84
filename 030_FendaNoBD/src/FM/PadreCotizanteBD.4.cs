/*
 * Reads and updates the records behind the PadreCotizante screens through two data contexts. The
 * list methods query `NovedadFiltro_MFM` through `_contexto` with one or more predicates. They
 * join the rows in memory and project each row into a `PadreCotizanteFiltroItem`, and some of them
 * set flags for approval, review or return on the way. The two methods that look up by consecutive
 * number read `PC_PADRECOTIZANTE` into a `PadreCotizanteRespuesta`. The update methods load rows
 * from `_fmContexto`, write 3 into their state column and save. The document-list methods turn a
 * novelty code into an alias value and then list the documents stored under that alias.
 */
using FendaNo.Modelo.FM;
using Microsoft.EntityFrameworkCore;
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Data.Common;
using System.Linq.Expressions;
using FendaNo.Modelo;
using FclConstants = FendaNo.Comun.Constantes.FclConstants;

namespace FendaNo.BD.FM
{
public partial class PadreCotizanteBD : BaseBD
{
    /// <summary>
    /// Builds the general filtered list in one database query and projects each matching row into a
    /// list item for the given user.
    /// </summary>
    public async Task<List<PadreCotizanteFiltroItem>> retornarListaPadreCotizanteFiltro(PadreCotizanteFiltro filtro, string usuarioAsignado)
    {
        // Each criterion is written as `condition ? test : true`, so a filter field that is off or
        // unset matches every row and only the filled-in fields narrow the result. Text fields
        // count as unset when they are null, empty or exactly seven spaces. For example, with only
        // `numeroDocumento` filled in, every clause except the document one evaluates to true. If
        // both `radicados` and `noRadicados` are true, no row can match, because `ESRADICADOPC`
        // cannot be both true and false. `noAprobados` needs rows that are filed, not approved,
        // and have `DEVUELTONACION` false or null. `desde` and `hasta` bound `FECHAARCHIVACIONPC`,
        // and both bounds include their end dates.
        Expression<Func<NovedadFiltro_MFM, bool>> expressionComparar = x =>
                (
                    filtro.asignados ? usuarioAsignado == x.USUARIOASIGNADO : true
                ) &&
                (
                    (filtro.numeroDocumento != "       " && filtro.numeroDocumento != "" && filtro.numeroDocumento != null) ? filtro.numeroDocumento == x.NUMERODOCUMENTO : true
                ) &&
                (
                    (filtro.primerNombre != "       " && filtro.primerNombre != "" && filtro.primerNombre != null) ? filtro.primerNombre == x.PRIMERNOMBRE : true
                ) &&
                (
                    filtro.radicados == true ? x.ESRADICADOPC == true : true
                ) &&
                (
                    filtro.noRadicados == true ? x.ESRADICADOPC == false : true

                ) &&
                (
                    filtro.aprobados == true ? (x.ESAPROBADOPC == true && x.ESRADICADOPC == true) : true

                ) &&
                (
                    filtro.noAprobados == true ? (x.ESAPROBADOPC == false && x.ESRADICADOPC == true && (x.DEVUELTONACION == false || x.DEVUELTONACION == null)) : true

                ) &&
                (
                    filtro.primerApellido != "       " && filtro.primerApellido != "" && filtro.primerApellido != null ? (x.PRIMERAPELLIDO == filtro.primerApellido) : true
                ) && (
                    (filtro.desde != null) ? x.FECHAARCHIVACIONPC >= filtro.desde : true
                ) && (
                    (filtro.hasta != null) ? x.FECHAARCHIVACIONPC <= filtro.hasta : true
                ) &&
                (
                    (filtro.codFaseNovedad != null) ? x.CODFASENOVEDAD == filtro.codFaseNovedad : true
                ) &&
                (
                    (filtro.codNovedad != null) ? x.CODNOVEDAD == filtro.codNovedad : true
                );

        // The predicate and the projection both run in the query, and `ToList` fetches the rows
        // right away. `esArchivado` and `esPreAprobado` turn null into false. `esEnRevision` is
        // true only when `ESPREAPROBADOPC` is true and the row is assigned to `usuarioAsignado`.
        // `esDevuelto` is true only when `DEVUELTONACION` is exactly true.
        List<PadreCotizanteFiltroItem> padreCotizanteFiltroItem = this._contexto.NovedadFiltro_MFM.Where(expressionComparar).Select(x => new PadreCotizanteFiltroItem
        {
            consecutivo = x.CONSECUTIVO,
            primerNombre = x.PRIMERNOMBRE,
            primerApellido = x.PRIMERAPELLIDO,
            segundoNombre = x.SEGUNDONOMBRE,
            segundoApellido = x.SEGUNDOAPELLIDO,
            numeroDocumento = x.NUMERODOCUMENTO,
            periodoPago = x.PERIODOPAGO,
            codNovedad = x.CODNOVEDAD,
            codFaseNovedad = x.CODFASENOVEDAD,
            codEstadoNovedad = x.CODESTADONOVEDAD,
            usuarioAsignado = x.USUARIOASIGNADO,
            novedadPadre = x.NOVEDADPADRE,
            insertUsuario = x.INSERT_USUARIO,
            esArchivado = x.ESARCHIVADO == null ? false : x.ESARCHIVADO,
            esRadicado = x.ESRADICADOPC,
            esPreAprobado = x.ESPREAPROBADOPC == null ? false : x.ESPREAPROBADOPC,
            esEnRevision = x.ESPREAPROBADOPC == null ? false : (bool)x.ESPREAPROBADOPC && x.USUARIOASIGNADO == usuarioAsignado ? true : false,
            esDevuelto = (x.DEVUELTONACION == null || x.DEVUELTONACION == false) ? false : true
        }).ToList();

        // The list is empty, not null, when no row matches.
        return padreCotizanteFiltroItem;
    }

    /// <summary>
    /// Works like the general filter, but builds the result from two predicates that share the same
    /// criteria. The first adds `FASE_ARCHIVOUGPP == "P"` and the second adds `ESRADICADOPC ==
    /// true`, and the results are merged with a set union.
    /// </summary>
    public async Task<List<PadreCotizanteFiltroItem>> retornarListaPadreCotizanteFiltro5(PadreCotizanteFiltro filtro, string usuarioAsignado)
    {
        // The criteria are the same as in the general filter, plus the fixed requirement that
        // `FASE_ARCHIVOUGPP` is "P".
        Expression<Func<NovedadFiltro_MFM, bool>> expressionComparar1 = x =>
                (
                    filtro.asignados ? usuarioAsignado == x.USUARIOASIGNADO : true
                ) &&
                (
                    (filtro.numeroDocumento != "       " && filtro.numeroDocumento != "" && filtro.numeroDocumento != null) ? filtro.numeroDocumento == x.NUMERODOCUMENTO : true
                ) &&
                (
                    (filtro.primerNombre != "       " && filtro.primerNombre != "" && filtro.primerNombre != null) ? filtro.primerNombre == x.PRIMERNOMBRE : true
                ) &&
                (
                    filtro.radicados == true ? x.ESRADICADOPC == true : true
                ) &&
                (
                    filtro.noRadicados == true ? x.ESRADICADOPC == false : true

                ) &&
                (
                    filtro.aprobados == true ? (x.ESAPROBADOPC == true && x.ESRADICADOPC == true) : true

                ) &&
                (
                    filtro.noAprobados == true ? (x.ESAPROBADOPC == false && x.ESRADICADOPC == true && (x.DEVUELTONACION == false || x.DEVUELTONACION == null)) : true

                ) &&
                (
                    filtro.primerApellido != "       " && filtro.primerApellido != "" && filtro.primerApellido != null ? (x.PRIMERAPELLIDO == filtro.primerApellido) : true
                ) && (
                    (filtro.desde != null) ? x.FECHAARCHIVACIONPC >= filtro.desde : true
                ) && (
                    (filtro.hasta != null) ? x.FECHAARCHIVACIONPC <= filtro.hasta : true
                ) &&
                (
                    (filtro.codFaseNovedad != null) ? x.CODFASENOVEDAD == filtro.codFaseNovedad : true
                ) &&
                (
                    (filtro.codNovedad != null) ? x.CODNOVEDAD == filtro.codNovedad : true
                ) && x.FASE_ARCHIVOUGPP == "P";

        // The criteria are the same again, with the fixed requirement that the row is filed
        // (`ESRADICADOPC` true). Rows that meet both this and the "P" condition would otherwise
        // come back twice.
        Expression<Func<NovedadFiltro_MFM, bool>> expressionComparar2 = x =>
                (
                    filtro.asignados ? usuarioAsignado == x.USUARIOASIGNADO : true
                ) &&
                (
                    (filtro.numeroDocumento != "       " && filtro.numeroDocumento != "" && filtro.numeroDocumento != null) ? filtro.numeroDocumento == x.NUMERODOCUMENTO : true
                ) &&
                (
                    (filtro.primerNombre != "       " && filtro.primerNombre != "" && filtro.primerNombre != null) ? filtro.primerNombre == x.PRIMERNOMBRE : true
                ) &&
                (
                    filtro.radicados == true ? x.ESRADICADOPC == true : true
                ) &&
                (
                    filtro.noRadicados == true ? x.ESRADICADOPC == false : true

                ) &&
                (
                    filtro.aprobados == true ? (x.ESAPROBADOPC == true && x.ESRADICADOPC == true) : true

                ) &&
                (
                    filtro.noAprobados == true ? (x.ESAPROBADOPC == false && x.ESRADICADOPC == true && (x.DEVUELTONACION == false || x.DEVUELTONACION == null)) : true

                ) &&
                (
                    filtro.primerApellido != "       " && filtro.primerApellido != "" && filtro.primerApellido != null ? (x.PRIMERAPELLIDO == filtro.primerApellido) : true
                ) && (
                    (filtro.desde != null) ? x.FECHAARCHIVACIONPC >= filtro.desde : true
                ) && (
                    (filtro.hasta != null) ? x.FECHAARCHIVACIONPC <= filtro.hasta : true
                ) &&
                (
                    (filtro.codFaseNovedad != null) ? x.CODFASENOVEDAD == filtro.codFaseNovedad : true
                ) &&
                (
                    (filtro.codNovedad != null) ? x.CODNOVEDAD == filtro.codNovedad : true
                ) && x.ESRADICADOPC == true;
        // `Union` runs as one query and removes rows that both branches return, so each row
        // appears once. The projection matches the general filter except that `insertUsuario` is
        // not set here.
        List<PadreCotizanteFiltroItem> padreCotizanteFiltroItem = this._contexto.NovedadFiltro_MFM.Where(expressionComparar1).Union(this._contexto.NovedadFiltro_MFM.Where(expressionComparar2)).Select(x => new PadreCotizanteFiltroItem
        {
            consecutivo = x.CONSECUTIVO,
            primerNombre = x.PRIMERNOMBRE,
            primerApellido = x.PRIMERAPELLIDO,
            segundoNombre = x.SEGUNDONOMBRE,
            segundoApellido = x.SEGUNDOAPELLIDO,
            numeroDocumento = x.NUMERODOCUMENTO,
            periodoPago = x.PERIODOPAGO,
            codNovedad = x.CODNOVEDAD,
            codFaseNovedad = x.CODFASENOVEDAD,
            codEstadoNovedad = x.CODESTADONOVEDAD,
            usuarioAsignado = x.USUARIOASIGNADO,
            novedadPadre = x.NOVEDADPADRE,
            esArchivado = x.ESARCHIVADO == null ? false : x.ESARCHIVADO,
            esRadicado = x.ESRADICADOPC,
            esPreAprobado = x.ESPREAPROBADOPC == null ? false : x.ESPREAPROBADOPC,
            esEnRevision = x.ESPREAPROBADOPC == null ? false : (bool)x.ESPREAPROBADOPC && x.USUARIOASIGNADO == usuarioAsignado ? true : false,
            esDevuelto = (x.DEVUELTONACION == null || x.DEVUELTONACION == false) ? false : true
        }).ToList();



        // The order of the list is whatever the database returns for the union.
        return padreCotizanteFiltroItem;
    }

    /// <summary>
    /// Gathers rows for the quality stage by running ten separate predicate builders in sequence,
    /// each one its own database round trip, then projects them in memory.
    /// </summary>
    public async Task<List<PadreCotizanteFiltroItem>> retornarListaPadreCotizanteFiltroCalidad(PadreCotizanteFiltro filtro)
    {
        // Each `Where(...).ToList()` runs at once, and `AddRange` appends in builder order 1 to
        // 10. A row that matches more than one builder is therefore listed once for each match,
        // and the list keeps that order.
        List<NovedadFiltro_MFM> novedadFiltroMFM = this._contexto.NovedadFiltro_MFM.Where(filtroCalidad1(filtro)).ToList();
        novedadFiltroMFM.AddRange(this._contexto.NovedadFiltro_MFM.Where(filtroCalidad2(filtro)).ToList());
        novedadFiltroMFM.AddRange(this._contexto.NovedadFiltro_MFM.Where(filtroCalidad3(filtro)).ToList());
        novedadFiltroMFM.AddRange(this._contexto.NovedadFiltro_MFM.Where(filtroCalidad4(filtro)).ToList());
        novedadFiltroMFM.AddRange(this._contexto.NovedadFiltro_MFM.Where(filtroCalidad5(filtro)).ToList());
        novedadFiltroMFM.AddRange(this._contexto.NovedadFiltro_MFM.Where(filtroCalidad6(filtro)).ToList());
        novedadFiltroMFM.AddRange(this._contexto.NovedadFiltro_MFM.Where(filtroCalidad7(filtro)).ToList());
        novedadFiltroMFM.AddRange(this._contexto.NovedadFiltro_MFM.Where(filtroCalidad8(filtro)).ToList());
        novedadFiltroMFM.AddRange(this._contexto.NovedadFiltro_MFM.Where(filtroCalidad9(filtro)).ToList());
        novedadFiltroMFM.AddRange(this._contexto.NovedadFiltro_MFM.Where(filtroCalidad10(filtro)).ToList());

        // The projection runs in memory on the rows already fetched. `existeEnFac` and
        // `existeEnFovis` become -1 when the person code is null. Here `esEnRevision` depends only
        // on `ESPREAPROBADOPC`, with no check of the assigned user. `nombreProceso` always starts
        // out empty.
        List<PadreCotizanteFiltroItem> padreCotizanteFiltroItem = novedadFiltroMFM.Select(x =>
            new PadreCotizanteFiltroItem
            {
                consecutivo = x.CONSECUTIVO,
                primerNombre = x.PRIMERNOMBRE,
                primerApellido = x.PRIMERAPELLIDO,
                segundoNombre = x.SEGUNDONOMBRE,
                segundoApellido = x.SEGUNDOAPELLIDO,
                numeroDocumento = x.NUMERODOCUMENTO,
                periodoPago = x.PERIODOPAGO,
                codNovedad = x.CODNOVEDAD,
                codFaseNovedad = x.CODFASENOVEDAD,
                codEstadoNovedad = x.CODESTADONOVEDAD,
                usuarioAsignado = x.USUARIOASIGNADO,
                novedadPadre = x.NOVEDADPADRE,
                existeEnFac = x.CODPERSONA != null ? x.CODPERSONA : -1,
                existeEnFovis = x.CODPERSONA_FOVISSS != null ? x.CODPERSONA_FOVISSS : -1,
                codProceso = x.CODPROCESOVALIDACION,
                nombreProceso = "",
                codTareaDevuelta = x.CODTAREADEVUELTA,
                codMotivoDevuelta = x.CODMOTIVODEVUELTA,
                codTarifaMoratoria = x.CODTARIFAMORATORIA,
                tarifaTiempoMoratoria = x.TARIFATIEMPOMORATORIA,
                insertUsuario = x.INSERT_USUARIO,
                esArchivado = x.ESARCHIVADO == null ? false : x.ESARCHIVADO,
                esRadicado = x.ESRADICADOPC,
                esPreAprobado = x.ESPREAPROBADOPC == null ? false : x.ESPREAPROBADOPC,
                esEnRevision = x.ESPREAPROBADOPC == null ? false : (bool)x.ESPREAPROBADOPC,
                esDevuelto = (x.DEVUELTONACION == null || x.DEVUELTONACION == false) ? false : true
            }).ToList();

        // When none of the ten predicates matches, the result is an empty list.
        return padreCotizanteFiltroItem;
    }

    /// <summary>
    /// Gathers rows for the mediation stage from six predicate builders, runs each as its own
    /// query, and appends the results in builder order.
    /// </summary>
    public async Task<List<PadreCotizanteFiltroItem>> retornarListaPadreCotizaMediacionesfiltro(PadreCotizanteFiltro filtro, string usuarioAsignado)
    {
        // As in the quality list, the results are joined with `AddRange`, so a row matched by
        // several builders appears several times.
        List<NovedadFiltro_MFM> novedadFiltroMFM = this._contexto.NovedadFiltro_MFM.Where(filtroMediacion1(filtro)).ToList();
        novedadFiltroMFM.AddRange(this._contexto.NovedadFiltro_MFM.Where(filtroMediacion2(filtro)).ToList());
        novedadFiltroMFM.AddRange(this._contexto.NovedadFiltro_MFM.Where(filtroMediacion3(filtro)).ToList());
        novedadFiltroMFM.AddRange(this._contexto.NovedadFiltro_MFM.Where(filtroMediacion4(filtro)).ToList());
        novedadFiltroMFM.AddRange(this._contexto.NovedadFiltro_MFM.Where(filtroMediacion5(filtro)).ToList());
        novedadFiltroMFM.AddRange(this._contexto.NovedadFiltro_MFM.Where(filtroMediacion6(filtro)).ToList());



        // The list is re-sorted only for this process code, by `FECHARADICACIONPC` in ascending
        // order. For any other code, the rows stay in builder order.
        if (filtro.codProceso == 106)//radicado
        {
            // `OrderBy` is a stable sort, so rows with the same date keep their relative builder
            // order.
            novedadFiltroMFM = novedadFiltroMFM.OrderBy(x => x.FECHARADICACIONPC).ToList();
        }

        // `esEnRevision` is computed as in the general filter, so it depends on `usuarioAsignado`
        // matching the row.
        List<PadreCotizanteFiltroItem> padreCotizanteFiltroItem = novedadFiltroMFM.Select(x =>
            new PadreCotizanteFiltroItem
            {
                consecutivo = x.CONSECUTIVO,
                primerNombre = x.PRIMERNOMBRE,
                primerApellido = x.PRIMERAPELLIDO,
                segundoNombre = x.SEGUNDONOMBRE,
                segundoApellido = x.SEGUNDOAPELLIDO,
                numeroDocumento = x.NUMERODOCUMENTO,
                periodoPago = x.PERIODOPAGO,
                codNovedad = x.CODNOVEDAD,
                codFaseNovedad = x.CODFASENOVEDAD,
                codEstadoNovedad = x.CODESTADONOVEDAD,
                usuarioAsignado = x.USUARIOASIGNADO,
                novedadPadre = x.NOVEDADPADRE,
                codProceso = x.CODPROCESOVALIDACION,
                nombreProceso = "",
                codTareaDevuelta = x.CODTAREADEVUELTA,
                codMotivoDevuelta = x.CODMOTIVODEVUELTA,
                codTarifaMoratoria = x.CODTARIFAMORATORIA,
                tarifaTiempoMoratoria = x.TARIFATIEMPOMORATORIA,
                insertUsuario = x.INSERT_USUARIO,
                esArchivado = x.ESARCHIVADO == null ? false : x.ESARCHIVADO,
                esRadicado = x.ESRADICADOPC,
                esPreAprobado = x.ESPREAPROBADOPC == null ? false : x.ESPREAPROBADOPC,
                esEnRevision = x.ESPREAPROBADOPC == null ? false : (bool)x.ESPREAPROBADOPC && x.USUARIOASIGNADO == usuarioAsignado ? true : false,
                esDevuelto = (x.DEVUELTONACION == null || x.DEVUELTONACION == false) ? false : true
            }).ToList();



        // The result is empty when none of the six predicates matches.
        return padreCotizanteFiltroItem;
    }

    /// <summary>
    /// Gathers request rows for a user. Three predicate builders always run. Code 119 adds a
    /// fourth, and code 119 together with `gestionado` adds a fifth. The combined list is sorted by
    /// reception date.
    /// </summary>
    public async Task<List<PadreCotizanteFiltroItem>> retornarListaPadreCotizantParaSolicitud(PadreCotizanteFiltro filtro, string usuarioAsignado)
    {
        // Each builder gets both the filter and the user. Each call runs one query, and the
        // results are appended in order.
        var cambio = this._contexto.NovedadFiltro_MFM.Where(filtroSolicitudes1(filtro, usuarioAsignado)).ToList();
        cambio.AddRange(this._contexto.NovedadFiltro_MFM.Where(filtroSolicitudes2(filtro, usuarioAsignado)).ToList());
        cambio.AddRange(this._contexto.NovedadFiltro_MFM.Where(filtroSolicitudes3(filtro, usuarioAsignado)).ToList());

        // With `codProceso` 119, the fourth set is added whatever the value of `gestionado`.
        if (filtro.codProceso == 119) //buscar necesidad de informacion
            cambio.AddRange(this._contexto.NovedadFiltro_MFM.Where(filtroSolicitudes4(filtro, usuarioAsignado)).ToList());


        // The fifth set needs both code 119 and `gestionado` exactly true. A null `gestionado`
        // leaves it out.
        if (filtro.codProceso == 119 && filtro.gestionado == true)
        {
            cambio.AddRange(this._contexto.NovedadFiltro_MFM.Where(filtroSolicitudes5(filtro, usuarioAsignado)).ToList());
        }
        // The sort runs in memory after all the sets are appended. It is stable, so rows with the
        // same `FECHARECEPCIONSOLINFO` keep the order in which their sets were added.
        cambio = cambio.OrderBy(x => x.FECHARECEPCIONSOLINFO).ToList();



        // Unlike the quality and technical lists, `nombreProceso` and the person-existence fields
        // are not set here.
        List<PadreCotizanteFiltroItem> padreCotizanteFiltroItem = cambio.Select(x => new PadreCotizanteFiltroItem
        {
            consecutivo = x.CONSECUTIVO,
            primerNombre = x.PRIMERNOMBRE,
            primerApellido = x.PRIMERAPELLIDO,
            segundoNombre = x.SEGUNDONOMBRE,
            segundoApellido = x.SEGUNDOAPELLIDO,
            numeroDocumento = x.NUMERODOCUMENTO,
            periodoPago = x.PERIODOPAGO,
            codNovedad = x.CODNOVEDAD,
            codFaseNovedad = x.CODFASENOVEDAD,
            codEstadoNovedad = x.CODESTADONOVEDAD,
            usuarioAsignado = x.USUARIOASIGNADO,
            novedadPadre = x.NOVEDADPADRE,
            codProceso = x.CODPROCESOVALIDACION,
            codTareaDevuelta = x.CODTAREADEVUELTA,
            codMotivoDevuelta = x.CODMOTIVODEVUELTA,
            codTarifaMoratoria = x.CODTARIFAMORATORIA,
            tarifaTiempoMoratoria = x.TARIFATIEMPOMORATORIA,
            insertUsuario = x.INSERT_USUARIO,
            esArchivado = x.ESARCHIVADO == null ? false : x.ESARCHIVADO,
            esRadicado = x.ESRADICADOPC,
            esPreAprobado = x.ESPREAPROBADOPC == null ? false : x.ESPREAPROBADOPC,
            esEnRevision = x.ESPREAPROBADOPC == null ? false : (bool)x.ESPREAPROBADOPC && x.USUARIOASIGNADO == usuarioAsignado ? true : false,
            esDevuelto = (x.DEVUELTONACION == null || x.DEVUELTONACION == false) ? false : true
        }).ToList();


        return padreCotizanteFiltroItem;
    }

    /// <summary>
    /// Gathers rows for the technical stage from six predicate builders and projects them without
    /// any of the state flags.
    /// </summary>
    public async Task<List<PadreCotizanteFiltroItem>> retornarListaPadreCotizanteFiltroTecnico(PadreCotizanteFiltro filtro)
    {

        // Each builder's query runs right away, and a row matched by more than one builder is
        // appended once for each.
        List<NovedadFiltro_MFM> novedadFiltroMFM = this._contexto.NovedadFiltro_MFM.Where(filtroTecnic1(filtro)).ToList();
        novedadFiltroMFM.AddRange(this._contexto.NovedadFiltro_MFM.Where(filtroTecnic2(filtro)).ToList());
        novedadFiltroMFM.AddRange(this._contexto.NovedadFiltro_MFM.Where(filtroTecnic3(filtro)).ToList());
        novedadFiltroMFM.AddRange(this._contexto.NovedadFiltro_MFM.Where(filtroTecnic4(filtro)).ToList());
        novedadFiltroMFM.AddRange(this._contexto.NovedadFiltro_MFM.Where(filtroTecnic5(filtro)).ToList());
        novedadFiltroMFM.AddRange(this._contexto.NovedadFiltro_MFM.Where(filtroTecnic6(filtro)).ToList());


        // The fields `esArchivado`, `esRadicado`, `esPreAprobado`, `esEnRevision` and `esDevuelto`
        // are not set by this projection. `existeEnFac` and `existeEnFovis` fall back to -1 when
        // null.
        List<PadreCotizanteFiltroItem> padreCotizanteFiltroItem = novedadFiltroMFM.Select(x => new PadreCotizanteFiltroItem
        {
            consecutivo = x.CONSECUTIVO,
            primerNombre = x.PRIMERNOMBRE,
            primerApellido = x.PRIMERAPELLIDO,
            segundoNombre = x.SEGUNDONOMBRE,
            segundoApellido = x.SEGUNDOAPELLIDO,
            numeroDocumento = x.NUMERODOCUMENTO,
            periodoPago = x.PERIODOPAGO,
            codNovedad = x.CODNOVEDAD,
            codFaseNovedad = x.CODFASENOVEDAD,
            codEstadoNovedad = x.CODESTADONOVEDAD,
            usuarioAsignado = x.USUARIOASIGNADO,
            existeEnFac = x.CODPERSONA != null ? x.CODPERSONA : -1,
            existeEnFovis = x.CODPERSONA_FOVISSS != null ? x.CODPERSONA_FOVISSS : -1,
            codProceso = x.CODPROCESOVALIDACION,
            codTareaDevuelta = x.CODTAREADEVUELTA,
            codMotivoDevuelta = x.CODMOTIVODEVUELTA,
            codTarifaMoratoria = x.CODTARIFAMORATORIA,
            tarifaTiempoMoratoria = x.TARIFATIEMPOMORATORIA,
            insertUsuario = x.INSERT_USUARIO,
            nombreProceso = "",
            novedadPadre = x.NOVEDADPADRE
        }).ToList();

        // The list keeps the builders' order, with no sort.
        return padreCotizanteFiltroItem;
    }

    /// <summary>
    /// Loads the summary data of one `PC_PADRECOTIZANTE` row by its consecutive number, without its
    /// detail rows.
    /// </summary>
    public PadreCotizanteRespuesta retornarCotizantePorConsecutivo(int consecutivo)
    {
        // `FirstOrDefault` below replaces this instance, so the method returns null when no row
        // has the given consecutive number.
        PadreCotizanteRespuesta respuesta = new PadreCotizanteRespuesta();
        // The filter is applied to the projected `consecutivo`, which comes straight from
        // `CONSECUTIVO`, so it picks the same row as filtering the table. A null `SNAPSHOT`
        // becomes an empty string, and `CODIGOEDAD` is converted to decimal for `edad`.
        respuesta = this._contexto.PC_PADRECOTIZANTE.Select(x => new PadreCotizanteRespuesta
        {
            consecutivo = x.CONSECUTIVO,
            numeroDocumento = x.NUMERODOCUMENTO,
            periodoPago = x.PERIODOPAGO,
            codEstadoAfiliado = x.CODESTADOAFILIADO,
            primerNombre = x.PRIMERNOMBRE,
            segundoNombre = x.SEGUNDONOMBRE,
            primerApellido = x.PRIMERAPELLIDO,
            segundoApellido = x.SEGUNDOAPELLIDO,
            tipoDocumento = x.CODTIPODOCUMENTO,
            edad = Convert.ToDecimal(x.CODIGOEDAD),
            codGenero = x.CODGENERO,
            codEstadoCivil = x.CODESTADOCIVIL,
            valorCuotaMonetaria = x.CUOTAMONETARIADEV,
            valorMulta = x.MULTADEV,
            valorMora = x.MORADEV,
            cpsFinal = x.CPSFINALCALCULADO,
            aportesObligatorios = x.APORTESOBLIGATORIOSPROG,
            pagosTardios = x.PAGOSTARDIOSPROG,
            pagosVoluntarios = x.PAGOSVOLUNTARIOSPROG,
            cotizacionesAdicionales = x.COTIZACIONADICIONALPROG,
            interesesMora = x.DEVINTERESESPROG,
            actualizacionDePago = x.DEVACTUALIZACIONPROG,
            equivalenciaFosyga = x.EQUIVALENTEVSFOSYGAPROG,
            sumaValoresPlanilla = x.SUMAVALORESPLANILLAPROG,
            capturaManual = x.CAPTURAMANUALPROG,
            saldo = x.SALDO,
            salarioBaseEquivalente = x.SALARIOBASPERIODOPAGOPROG,
            snapshot = x.SNAPSHOT == null ? "" : x.SNAPSHOT,
            codTipoAfiliado = x.CODTIPOAFILIADO,
            correoElectronico = x.CORREOELECTRONICO,
            codMunicipioResidencia = x.CODMUNICIPIORESIDENCIA,
            distanciaDoble = x.DISTANCIADOBLE,
            tipoEvento = x.TIPOEVENTO
        }).Where(x => x.consecutivo == consecutivo).FirstOrDefault();
        // The result is null when nothing is found, so callers must check for it.
        return respuesta;
    }

    /// <summary>
    /// Loads one row by consecutive number together with the fields that depend on its detail rows.
    /// It adds salary, tariff, regime and category data and three annotation texts, and then counts
    /// the detail rows.
    /// </summary>
    public PadreCotizanteRespuesta retornarDetallePadreCotizantePorConsecutivo(int consecutivo)
    {
        // This instance is also replaced by the query result, and that result is null when the
        // consecutive number is missing.
        PadreCotizanteRespuesta respuesta = new PadreCotizanteRespuesta();
        // Each annotation field takes the `DESCRIPCION` of the first detail row whose `CODNOVEDAD`
        // is 109, 110 or 111 respectively. It stays null if no such detail exists. If several
        // details share a code, only the first one returned is used.
        respuesta = this._contexto.PC_PADRECOTIZANTE
        .Include("_PC_DETALLECOTIZANTE")
        .Where(x => x.CONSECUTIVO == consecutivo)
        .Select(x => new PadreCotizanteRespuesta
        {
            consecutivo = x.CONSECUTIVO,
            numeroDocumento = x.NUMERODOCUMENTO,
            periodoPago = x.PERIODOPAGO,
            codEstadoAfiliado = x.CODESTADOAFILIADO,
            primerNombre = x.PRIMERNOMBRE,
            segundoNombre = x.SEGUNDONOMBRE,
            primerApellido = x.PRIMERAPELLIDO,
            segundoApellido = x.SEGUNDOAPELLIDO,
            tipoDocumento = x.CODTIPODOCUMENTO,
            edad = Convert.ToDecimal(x.CODIGOEDAD),
            codGenero = x.CODGENERO,
            codEstadoCivil = x.CODESTADOCIVIL,
            valorCuotaMonetaria = x.CUOTAMONETARIADEV,
            valorMulta = x.MULTADEV,
            valorMora = x.MORADEV,
            cpsFinal = x.CPSFINALCALCULADO,
            aportesObligatorios = x.APORTESOBLIGATORIOSPROG,
            pagosTardios = x.PAGOSTARDIOSPROG,
            pagosVoluntarios = x.PAGOSVOLUNTARIOSPROG,
            cotizacionesAdicionales = x.COTIZACIONADICIONALPROG,
            interesesMora = x.DEVINTERESESPROG,
            actualizacionDePago = x.DEVACTUALIZACIONPROG,
            equivalenciaFosyga = x.EQUIVALENTEVSFOSYGAPROG,
            sumaValoresPlanilla = x.SUMAVALORESPLANILLAPROG,
            capturaManual = x.CAPTURAMANUALPROG,
            saldo = x.SALDO,
            salarioBaseEquivalente = x.SALARIOBASPERIODOPAGOPROG,
            snapshot = x.SNAPSHOT == null ? "" : x.SNAPSHOT,
            sueldoBasico = x.SUELDOBASICO,
            inasMus = x.VALORINASTSUELDO,
            tarifaMus = x.TARIFAMUS,
            codRegimen = x.CODREGIMEN,
            codCategoria = x.CODCATEGORIA,
            anotacionesSoporte = x._PC_DETALLECOTIZANTE.Where(x => x.CODNOVEDAD == 109).Select(x => x.DESCRIPCION).FirstOrDefault(),
            anotacionesIr = x._PC_DETALLECOTIZANTE.Where(x => x.CODNOVEDAD == 110).Select(x => x.DESCRIPCION).FirstOrDefault(),
            anotacionesGestion = x._PC_DETALLECOTIZANTE.Where(x => x.CODNOVEDAD == 111).Select(x => x.DESCRIPCION).FirstOrDefault(),
            codTipoAfiliado = x.CODTIPOAFILIADO,
            correoElectronico = x.CORREOELECTRONICO,
            codMunicipioResidencia = x.CODMUNICIPIORESIDENCIA,
            distanciaDoble = x.DISTANCIADOBLE,
            tipoEvento = x.TIPOEVENTO
        }).FirstOrDefault();
        // `cantidadDetalles` comes from a second query that counts every detail row of the record.
        // It runs only when the record exists, so a null response is never dereferenced.
        if (respuesta != null)
            respuesta.cantidadDetalles = this._contexto.PC_PADRECOTIZANTE.Where(x => x.CONSECUTIVO == consecutivo).SelectMany(x => x._PC_DETALLECOTIZANTE).Count();
        // On success, the detail count and the annotation texts come from two separate reads.
        return respuesta;
    }

    /// <summary>
    /// Finds the first monthly payment row that matches the novelty, consecutive number,
    /// parent-contributor document and payment period, and marks it with state 3.
    /// </summary>
    public async Task CambiarEstadoNovedad(decimal codNovedad, decimal consecutivo, string numeroDocumento, string periodoPago, decimal codEstado)
    {
        // All four keys must match. If several rows match, only the first one returned is changed.
        FendaNo.Modelo.FM.MensualidadPago_MFM mensualidad = _fmContexto.MensualidadPago_MFM.Where(x => x.CODNOVEDAD == codNovedad && x.CONSECUTIVO == consecutivo && x.NUMERODOCUMENTOPADRECOT == numeroDocumento && x.PERIODOPAGO == periodoPago).FirstOrDefault();
        if (mensualidad != null)
        {
            // The stored value is the literal 3, whatever the arguments are, and it is saved at
            // once through `_fmContexto`.
            mensualidad.CODESTADOPAGO = 3;
            await this._fmContexto.SaveChangesAsync();
        }
    }

    /// <summary>
    /// Marks the first FAC update row for this consecutive number and document with review state 3.
    /// If there is no such row, nothing changes.
    /// </summary>
    public async Task CambiarEstadoNovedadFac(decimal consecutivo, string numeroDocumento, decimal codEstado)
    {
        FendaNo.Modelo.FM.ActualizacionesRealizadasFac actualizacionesRealizadasFac = await _fmContexto.ActualizacionesRealizadasFac.Where(x => x.CONSECUTIVO == consecutivo && x.NUMERODOCUMENTO ==  numeroDocumento).FirstOrDefaultAsync();
        if (actualizacionesRealizadasFac != null)
        {
            // The row is saved right away, so the change is committed before the method returns.
            actualizacionesRealizadasFac.CODESTADOREVISION = 3;
            await this._fmContexto.SaveChangesAsync();
        }
    }


    /// <summary>
    /// Marks every FEC update row for this consecutive number and document with review state 3.
    /// </summary>
    public async Task CambiarEstadoNovedadFec(decimal consecutivo, string numeroDocumento, decimal codEstado)
    {
        // All matching rows are loaded at once, unlike the FAC version, which takes only the
        // first.
        List<FendaNo.Modelo.FM.ActualizacionesRealizadasFec> actualizacionesRealizadasFec = await _fmContexto.ActualizacionesRealizadasFec.Where(x => x.CONSECUTIVO == consecutivo && x.NUMERODOCUMENTO ==  numeroDocumento).ToListAsync();
        foreach(var actualizacionesRealizadasFec1 in actualizacionesRealizadasFec)
        {
            if (actualizacionesRealizadasFec1 != null)
            {
                actualizacionesRealizadasFec1.CODESTADOREVISION = 3;
                // `SaveChangesAsync` runs inside the loop, so each row is saved in its own call.
                // If a save fails partway, the earlier rows stay saved.
                await this._fmContexto.SaveChangesAsync();
            }
        }
    }
    #region FovisFonvieCovid
    /// <summary>
    /// Marks every FONVIE model form for this consecutive number and worker document with review
    /// state 3, saving after each row.
    /// </summary>
    public async Task CambiarEstadoNovedadFoniModelo(decimal consecutivo, string numeroDocumento, decimal codEstado)
    {
        // The rows are matched on `NRODOCUMENTOTRABAJADOR`, not on a parent-contributor document
        // field.
        List<FendaNo.Modelo.FM.FormulariosFonvieModelo_MFM> formulariosFonvieModeloMFM = await _fmContexto.FormulariosFonvieModelo_MFM.Where(x => x.CONSECUTIVO == consecutivo && x.NRODOCUMENTOTRABAJADOR == numeroDocumento).ToListAsync();
        foreach(var formulariosFonvieModeloMFM1 in formulariosFonvieModeloMFM)
        {
            if (formulariosFonvieModeloMFM1 != null)
            {
                formulariosFonvieModeloMFM1.CODESTADOREVISION = 3;
                // Because each save is a separate call, a failure partway leaves earlier forms
                // updated and later ones untouched.
                await this._fmContexto.SaveChangesAsync();
            }
        }
    }


    /// <summary>
    /// Marks only the first FONVIE COVID form that matches the consecutive number and worker
    /// document with review state 3.
    /// </summary>
    public async Task CambiarEstadoNovedadFoniCovid(decimal consecutivo, string numeroDocumento, decimal codEstado)
    {
        // If several forms match, only the first one returned is changed. If none matches, the
        // method saves nothing.
        FendaNo.Modelo.FM.FormulariosFonvieCovid_MFM formulariosFonvieCovidMFM = await _fmContexto.FormulariosFonvieCovid_MFM.Where(x => x.CONSECUTIVO == consecutivo && x.NRODOCUMENTOTRABAJADOR == numeroDocumento).FirstOrDefaultAsync();
        if (formulariosFonvieCovidMFM != null)
        {
            formulariosFonvieCovidMFM.CODESTADOREVISION = 3;
            await this._fmContexto.SaveChangesAsync();
        }
    }

    /// <summary>
    /// Marks every FOVIS model form for this consecutive number and worker document with review
    /// state 3, saving each one separately.
    /// </summary>
    public async Task CambiarEstadoNovedadFoviModelo(decimal consecutivo, string numeroDocumento, decimal codEstado)
    {
        // All matching forms are loaded before the loop, so the method makes one query and then
        // one save per form.
        List<FendaNo.Modelo.FM.FormulariosFovisModelo_MFM> formulariosFovisModeloMFM = await _fmContexto.FormulariosFovisModelo_MFM.Where(x => x.CONSECUTIVO == consecutivo && x.NRODOCUMENTOTRABAJADOR == numeroDocumento).ToListAsync();
        foreach(var formulariosFovisModeloMFM1 in formulariosFovisModeloMFM)
        {
            if (formulariosFovisModeloMFM1 != null)
            {
                formulariosFovisModeloMFM1.CODESTADOREVISION = 3;
                await this._fmContexto.SaveChangesAsync();
            }
        }
    }


    /// <summary>
    /// Marks only the first FOVIS COVID form for this consecutive number and worker document with
    /// review state 3.
    /// </summary>
    public async Task CambiarEstadoNovedadFoviCovid(decimal consecutivo, string numeroDocumento, decimal codEstado)
    {
        // If no form matches, the method returns without saving anything.
        FendaNo.Modelo.FM.FormulariosFovisCovid_MFM formulariosFovisCovidMFM = await _fmContexto.FormulariosFovisCovid_MFM.Where(x => x.CONSECUTIVO == consecutivo && x.NRODOCUMENTOTRABAJADOR == numeroDocumento).FirstOrDefaultAsync();
        if (formulariosFovisCovidMFM != null)
        {
            formulariosFovisCovidMFM.CODESTADOREVISION = 3;
            await this._fmContexto.SaveChangesAsync();
        }
    }


    #endregion
    /// <summary>
    /// Lists the documents for a novelty at a given phase in two steps. It first reads an alias row
    /// keyed by novelty and phase, then reads every document stored under that alias's `VALOR`.
    /// </summary>
    public async Task<List<NovedadDocumentoPC>> RetornarListaDocumentos(decimal codNovedad, decimal fase, decimal codEntidad)
    {
        // Both `CODNOVEDAD` and `CODIGOFASE` must match. If several alias rows match, the first
        // one returned decides which documents are listed.
        FendaNo.Modelo.FM.AliasNumeroDet_MFM aliasNumeroDet_MFM = await _fmContexto.AliasNumeroDet_MFM.Where(x => x.CODNOVEDAD == codNovedad && x.CODIGOFASE == fase).FirstOrDefaultAsync();
        if (aliasNumeroDet_MFM != null)
        {
            String aliasNumero = aliasNumeroDet_MFM.VALOR;
            // The documents are matched against the alias text in `VALOR`, not against the numeric
            // novelty code. Either way, the result is the list of documents itself.
            var cantidadDocumentos = _fmContexto.NovedadDocumentoPC_MFM.Where(x => x.CODNOVEDAD == aliasNumero);
            return await cantidadDocumentos.ToListAsync();
        }
        // When there is no alias row, the method returns an empty list, not null, and does not
        // query the documents.
        return new List<NovedadDocumentoPC>();
    }

    /// <summary>
    /// Works like the phase-based lookup, but takes the first alias row for the novelty in any
    /// phase.
    /// </summary>
    public async Task<List<NovedadDocumentoPC>> RetornarListaDocumentos2(decimal codNovedad, decimal codEntidad)
    {
        // When a novelty has alias rows for several phases, the row the database returns first
        // decides which documents come back.
        FendaNo.Modelo.FM.AliasNumeroDet_MFM aliasNumeroDet_MFM = await _fmContexto.AliasNumeroDet_MFM.Where(x => x.CODNOVEDAD == codNovedad).FirstOrDefaultAsync();
        if (aliasNumeroDet_MFM != null)
        {
            String aliasNumero = aliasNumeroDet_MFM.VALOR;
            var cantidadDocumentos = _fmContexto.NovedadDocumentoPC_MFM.Where(x => x.CODNOVEDAD == aliasNumero);
            return await cantidadDocumentos.ToListAsync();
        }
        // When there is no alias for the novelty, the method returns an empty list.
        return new List<NovedadDocumentoPC>();
    }
}
}
