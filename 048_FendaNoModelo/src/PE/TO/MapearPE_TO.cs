/*
 * Converts records between paired entity types by copying their properties one assignment at a
 * time. Most entity kinds get a single-object mapper plus a list mapper that runs it over each
 * element in order. The first region turns Ext-suffixed sources into their plain counterparts, and
 * for Afiliado, NovPeriodica and Embargo it turns Ext_MFM_TO into _MPE_TO. The second region goes
 * the other way, from _TO types into their Ext types. No state is kept between calls: every method
 * builds new destination objects and, for lists, a new list, so the methods can be called in any
 * order.
 */
using System.Collections.Generic;

namespace FendaNo.Modelo.PE.TO
{
    /// <summary>
    /// Holds no fields, so each method's result depends only on the argument passed in. Assignments
    /// are direct, so value-typed properties are copied while reference-typed properties end up
    /// shared by the source and the result. Any destination property a mapper does not list keeps
    /// the value its constructor gives it.
    /// </summary>
    public static class MapearPE_TO
    {
        #region Mapeos de Entidades convencionales
        /// <summary>
        /// Returns a new list with the same length and order as listaFuente by passing each element
        /// to the single-object overload below. For three inputs it returns three new objects,
        /// where index 0 is built from input 0, and so on. An empty input yields an empty new list,
        /// not the input itself. A null list throws NullReferenceException when foreach asks it for
        /// an enumerator.
        /// </summary>
        public static List<PrestacionEconomica_MPE> PrestacionEconomicaMap(List<PrestacionEconomicaExt_MPE> listaFuente)
        {
            // The result is a separate list, so adding or removing items in listaFuente later does
            // not change what this method returned.
            List<PrestacionEconomica_MPE> listaResultado = new List<PrestacionEconomica_MPE>();
            foreach (var itemLista in listaFuente)
            {
                // Overload resolution binds this call to the PrestacionEconomicaExt_MPE overload
                // because of itemLista's static type. A null element reaches that overload and
                // fails on its first property read, and the partly filled listaResultado is lost
                // with the exception.
                PrestacionEconomica_MPE item = PrestacionEconomicaMap(itemLista);
                listaResultado.Add(item);
            }
            return listaResultado;
        }

        /// <summary>
        /// Copies 55 properties from fuente onto a newly constructed PrestacionEconomica_MPE, with
        /// no conversion or validation. ESHISLABCONSOLIDADA, which MapPrestacionEconomicaToExt
        /// copies for the _TO types, is not read from fuente here.
        /// </summary>
        public static PrestacionEconomica_MPE PrestacionEconomicaMap(PrestacionEconomicaExt_MPE fuente)
        {
            // The destination is created before any value is read, so if a getter on fuente throws
            // partway through, the half-filled object stays local and is dropped; the caller gets
            // the exception and no result.
            PrestacionEconomica_MPE destino = new PrestacionEconomica_MPE();
            // A null fuente throws NullReferenceException at this first read, before any property
            // of destino is set.
            destino.CODPRESTACIONECONOMICA = fuente.CODPRESTACIONECONOMICA;
            destino.NUMEROSOLICITUD = fuente.NUMEROSOLICITUD;
            destino.FECHASOLICITUD = fuente.FECHASOLICITUD;
            destino.NUMERONURF = fuente.NUMERONURF;
            destino.FECHANURF = fuente.FECHANURF;
            destino.CODTIPOPRESTACION = fuente.CODTIPOPRESTACION;
            destino.CODCLASIFICACION = fuente.CODCLASIFICACION;
            destino.CODEMPLEADO = fuente.CODEMPLEADO;
            destino.CODTIPOSOLICITANTE = fuente.CODTIPOSOLICITANTE;
            destino.CODSOLICITANTE = fuente.CODSOLICITANTE;
            destino.SOLICITANTE = fuente.SOLICITANTE;
            destino.USUARIOASIGNADO = fuente.USUARIOASIGNADO;
            destino.OBSERVACIONES = fuente.OBSERVACIONES;
            destino.CODTIPOFUNCIONARIO = fuente.CODTIPOFUNCIONARIO;
            destino.CODMOTIVOSOLICITUD = fuente.CODMOTIVOSOLICITUD;
            // Amounts such as MONTOSOLICITADO, VALOR and the later VALOR-prefixed properties are
            // passed through exactly as held; no rounding, currency handling or range check
            // happens here.
            destino.MONTOSOLICITADO = fuente.MONTOSOLICITADO;
            destino.EDAD = fuente.EDAD;
            destino.FECHASTATUS = fuente.FECHASTATUS;
            destino.CODTIPOTERCERO = fuente.CODTIPOTERCERO;
            destino.CODLUGARNOTIFICACION = fuente.CODLUGARNOTIFICACION;
            destino.DIRECCION = fuente.DIRECCION;
            destino.TELEFONO = fuente.TELEFONO;
            destino.MOVIL = fuente.MOVIL;
            destino.EMAIL = fuente.EMAIL;
            destino.CODCIUDAD = fuente.CODCIUDAD;
            destino.CODPOSTAL = fuente.CODPOSTAL;
            destino.OBSDATOSNOTIFICACION = fuente.OBSDATOSNOTIFICACION;
            destino.LUGARNOTIFICACIONOTRO = fuente.LUGARNOTIFICACIONOTRO;
            destino.CODTIPOTRAMITE = fuente.CODTIPOTRAMITE;
            destino.CARGARHISTORIA = fuente.CARGARHISTORIA;
            destino.CODESTADOPRESTACION = fuente.CODESTADOPRESTACION;
            destino.CODMOTIVODESISTIMIENTO = fuente.CODMOTIVODESISTIMIENTO;
            destino.OBSDESISTIMIENTO = fuente.OBSDESISTIMIENTO;
            destino.CODENTIDAD = fuente.CODENTIDAD;
            destino.FECHACREACION = fuente.FECHACREACION;
            destino.FECHAESTADO = fuente.FECHAESTADO;
            destino.APLICOCRONOGRAMA = fuente.APLICOCRONOGRAMA;
            destino.CODCRONOGRAMA = fuente.CODCRONOGRAMA;
            destino.VALOR = fuente.VALOR;
            destino.RESPUESTAPAGO = fuente.RESPUESTAPAGO;
            destino.FECHAPAGO = fuente.FECHAPAGO;
            destino.CODRESULTADOPRESTACION = fuente.CODRESULTADOPRESTACION;
            destino.ESMIGRACION = fuente.ESMIGRACION;
            // VALORES is assigned directly. If its type is a reference type, the source and the
            // result share one instance, and a change made through either object is seen through
            // both.
            destino.VALORES = fuente.VALORES;
            destino.VALORPAGO = fuente.VALORPAGO;
            destino.USUARIOCERTIFICADO = fuente.USUARIOCERTIFICADO;
            destino.USUARIODOCUMENTOS = fuente.USUARIODOCUMENTOS;
            destino.VALORFOMAG = fuente.VALORFOMAG;
            destino.FECHALIQUIDACION = fuente.FECHALIQUIDACION;
            destino.VALOREMBARGOS = fuente.VALOREMBARGOS;
            destino.VALOREMBARGOSFOMAG = fuente.VALOREMBARGOSFOMAG;
            destino.USUARIOFOMAG = fuente.USUARIOFOMAG;
            destino.FECHAFIN = fuente.FECHAFIN;
            destino.VALORREPORTADO = fuente.VALORREPORTADO;
            destino.CODPRESTACIONESTADOTRAMITE = fuente.CODPRESTACIONESTADOTRAMITE;
            return destino;
        }

        /// <summary>
        /// Unlike the other list mappers, the source and result element types are the same here. It
        /// produces a list of new PrestacionInformacion_MPE copies that carry only the 18
        /// properties the single overload lists. An empty list gives an empty list, and a null list
        /// throws at the foreach.
        /// </summary>
        public static List<PrestacionInformacion_MPE> PrestacionInformacionMap(List<PrestacionInformacion_MPE> listaFuente)
        {
            List<PrestacionInformacion_MPE> listaResultado = new List<PrestacionInformacion_MPE>();
            foreach (var itemLista in listaFuente)
            {
                // The argument is a single PrestacionInformacion_MPE, so the compiler binds to the
                // item overload, not back to this list method, and no recursion takes place.
                PrestacionInformacion_MPE item = PrestacionInformacionMap(itemLista);
                listaResultado.Add(item);
            }
            return listaResultado;
        }

        /// <summary>
        /// Copies 18 properties through an object initializer, which assigns them after the
        /// constructor runs, in the order written. CODREGIMENPENSION, CODCARGOEMPRESA,
        /// CODCARGONIVEL, CODDEPENDENCIA, CODREGIMENCESANTIASFG and REGIMENCESANTIASFG are copied
        /// by MapPrestacionInformacionToExt but are not read here.
        /// </summary>
        public static PrestacionInformacion_MPE PrestacionInformacionMap(PrestacionInformacion_MPE fuente)
        {
            // Because destino is a new instance, later changes to a value-typed property on either
            // object do not affect the other. A null fuente throws on the first read inside the
            // initializer.
            PrestacionInformacion_MPE destino = new PrestacionInformacion_MPE()
            {
                CODPRESTACIONECONOMICA = fuente.CODPRESTACIONECONOMICA,
                CODEMPLEADO = fuente.CODEMPLEADO,
                NOMBRES = fuente.NOMBRES,
                APELLIDOS = fuente.APELLIDOS,
                TIPODOCUMENTO = fuente.TIPODOCUMENTO,
                NUMDOCUMENTO = fuente.NUMDOCUMENTO,
                EMAIL = fuente.EMAIL,
                MOVIL = fuente.MOVIL,
                CODTIPODOCUMENTO = fuente.CODTIPODOCUMENTO,
                REGIMENCESANTIA = fuente.REGIMENCESANTIA,
                REGIMENPENSION = fuente.REGIMENPENSION,
                CARGOEMPRESA = fuente.CARGOEMPRESA,
                CARGONIVEL = fuente.CARGONIVEL,
                DEPENDENCIA = fuente.DEPENDENCIA,
                CIUDAD = fuente.CIUDAD,
                DEPARTAMENTO = fuente.DEPARTAMENTO,
                CODREGIMENCESANTIA = fuente.CODREGIMENCESANTIA,
                CODCIUDAD = fuente.CODCIUDAD
            };
            return destino;
        }

        /// <summary>
        /// Loops over listaFuente like the other list mappers: one new RespuestaPrestacion_MPE per
        /// element, the same order and count, an empty result for an empty input, and
        /// NullReferenceException for a null list.
        /// </summary>
        public static List<RespuestaPrestacion_MPE> RespuestaPrestacionMap(List<RespuestaPrestacionExt_MPE> listaFuente)
        {
            List<RespuestaPrestacion_MPE> listaResultado = new List<RespuestaPrestacion_MPE>();
            foreach (var itemLista in listaFuente)
            {
                // Binds to the RespuestaPrestacionExt_MPE overload by argument type; a null
                // element throws inside it.
                RespuestaPrestacion_MPE item = RespuestaPrestacionMap(itemLista);
                listaResultado.Add(item);
            }
            return listaResultado;
        }

        /// <summary>
        /// Copies 24 properties into a new RespuestaPrestacion_MPE. MapRespuestaPrestacionToExt
        /// copies the same 24 names in the opposite direction, but over the _TO types.
        /// </summary>
        public static RespuestaPrestacion_MPE RespuestaPrestacionMap(RespuestaPrestacionExt_MPE fuente)
        {
            RespuestaPrestacion_MPE destino = new RespuestaPrestacion_MPE();
            // A null fuente fails at this first read, before destino holds any copied value.
            destino.CODPRESTACIONECONOMICA = fuente.CODPRESTACIONECONOMICA;
            destino.CODRESULTADOSECRETARIA = fuente.CODRESULTADOSECRETARIA;
            destino.CODRESULTADOFOMAG = fuente.CODRESULTADOFOMAG;
            destino.MOTIVO = fuente.MOTIVO;
            // The date properties from here on are copied exactly as held; no date is computed,
            // compared or defaulted by this mapper.
            destino.FECHANOTIFICACION = fuente.FECHANOTIFICACION;
            destino.CODACTOADMINISTRATIVO = fuente.CODACTOADMINISTRATIVO;
            destino.FECHAACTOADMINISTRATIVO = fuente.FECHAACTOADMINISTRATIVO;
            destino.NUMEROACTOADMINISTRATIVO = fuente.NUMEROACTOADMINISTRATIVO;
            destino.CODACTOACLARATORIO = fuente.CODACTOACLARATORIO;
            destino.FECHAACTOACLARATORIO = fuente.FECHAACTOACLARATORIO;
            destino.NUMEROACTOACLARATORIO = fuente.NUMEROACTOACLARATORIO;
            destino.FECHAENVIOPROYECTOACTO = fuente.FECHAENVIOPROYECTOACTO;
            destino.FECHAENVIOORDENPAGO = fuente.FECHAENVIOORDENPAGO;
            destino.FECHARECHAZADOSECRETARIA = fuente.FECHARECHAZADOSECRETARIA;
            destino.FECHARECIBIDOHOJAREVISION = fuente.FECHARECIBIDOHOJAREVISION;
            destino.FECHAORDENPAGODEVUELTA = fuente.FECHAORDENPAGODEVUELTA;
            destino.FECHAPAGO = fuente.FECHAPAGO;
            // ACTIVARGESTIONAR passes through unchanged; nothing in this mapper branches on it or
            // on any result code.
            destino.ACTIVARGESTIONAR = fuente.ACTIVARGESTIONAR;
            destino.CODTIPONOTIFICACION = fuente.CODTIPONOTIFICACION;
            destino.FECHAEFECTOFISCAL = fuente.FECHAEFECTOFISCAL;
            destino.CODACTOREVOCATORIA = fuente.CODACTOREVOCATORIA;
            destino.FECHAACTOREVOCATORIA = fuente.FECHAACTOREVOCATORIA;
            destino.NUMEROACTOREVOCATORIA = fuente.NUMEROACTOREVOCATORIA;
            destino.OBSERVACIONFOMAG = fuente.OBSERVACIONFOMAG;
            return destino;
        }

        /// <summary>
        /// This list mapper does the per-element copy inline instead of calling a single-object
        /// overload, and no single-record PagoCesantia_MCL mapper exists in this class. A change to
        /// the copied properties therefore has to be made in this loop body. It copies the same 16
        /// properties that MapPagoCesantiaToExt copies for the _TO types.
        /// </summary>
        public static List<PagoCesantia_MCL> PagoCesantiaMap(List<PagoCesantiaExt_MCL> listaFuente)
        {
            List<PagoCesantia_MCL> listaResultado = new List<PagoCesantia_MCL>();
            foreach (var itemLista in listaFuente)
            {
                // A new PagoCesantia_MCL is created on each pass, so each entry in the result is a
                // distinct object rather than one instance added repeatedly.
                PagoCesantia_MCL item = new PagoCesantia_MCL();
                // A null element throws here on its first property read. The items already added
                // to listaResultado are lost with the exception, because the list is local.
                item.CODPAGOCESANTIA = itemLista.CODPAGOCESANTIA;
                item.PERIODO = itemLista.PERIODO;
                item.NUMVINCULACION = itemLista.NUMVINCULACION;
                item.CODENTIDAD = itemLista.CODENTIDAD;
                item.CODTIPOVALORCESANTIA = itemLista.CODTIPOVALORCESANTIA;
                item.VALOR = itemLista.VALOR;
                item.CODEMPLEADO = itemLista.CODEMPLEADO;
                // DTF, FECHAREPORTE and FECHAPAGOINTERES are copied as they are; no rate or date
                // arithmetic is done.
                item.DTF = itemLista.DTF;
                item.FECHAREPORTE = itemLista.FECHAREPORTE;
                item.FECHAPAGOINTERES = itemLista.FECHAPAGOINTERES;
                item.CODESTADOPAGOCESANTIA = itemLista.CODESTADOPAGOCESANTIA;
                item.TIPOCUENTA = itemLista.TIPOCUENTA;
                item.CODBANCO = itemLista.CODBANCO;
                item.NUMCUENTA = itemLista.NUMCUENTA;
                item.CODCRONOGRAMA = itemLista.CODCRONOGRAMA;
                item.RESPUESTAPAGO = itemLista.RESPUESTAPAGO;
                // The item is added only after all 16 assignments succeed, so the list never holds
                // a half-copied entry.
                listaResultado.Add(item);
            }
            return listaResultado;
        }

        /// <summary>
        /// Mapear la lista origen de AfiliadoExt_MFM_TO a Afiliado_MPE_TO
        /// </summary>
        /// <param name="listaFuente"></param>
        /// <returns></returns>
        public static List<Afiliado_MPE_TO> AfiliadoMap(List<AfiliadoExt_MFM_TO> listaFuente)
        {
            // Same loop shape as the other list mappers: one new Afiliado_MPE_TO per source
            // element, with the order and count preserved. An empty input gives an empty list, and
            // a null list throws at the foreach.
            List<Afiliado_MPE_TO> listaResultado = new List<Afiliado_MPE_TO>();

            foreach (var itemLista in listaFuente)
            {
                // Resolves to the AfiliadoExt_MFM_TO overload through the element's static type; a
                // null element fails inside that overload.
                Afiliado_MPE_TO item = AfiliadoMap(itemLista);

                listaResultado.Add(item);
            }

            return listaResultado;
        }

        /// <summary>
        /// Mapeo AfiliadoExt_MFM_TO a Afiliado_MPE_TO
        /// </summary>
        /// <param name="fuente"></param>
        /// <returns></returns>
        public static Afiliado_MPE_TO AfiliadoMap(AfiliadoExt_MFM_TO fuente)
        {
            // Copies 27 properties. MapAfiliadoToExt copies the same 27 in reverse, so mapping a
            // record there and back returns those 27 values unchanged; for example, ACTIVO and
            // FECHADESAFILIACION come back as they started. Any property outside the list keeps
            // its constructor value on each trip.
            Afiliado_MPE_TO destino = new Afiliado_MPE_TO()
            {
                CODAFILIADO = fuente.CODAFILIADO,
                CODTIPODOCUMENTO = fuente.CODTIPODOCUMENTO,
                NUMERODOCUMENTO = fuente.NUMERODOCUMENTO,
                CODTIPOAFILIADO = fuente.CODTIPOAFILIADO,
                CODAFILIADOREF = fuente.CODAFILIADOREF,
                ACTIVO = fuente.ACTIVO,
                FECHANACIMIENTO = fuente.FECHANACIMIENTO,
                CODCIUDADNACIMIENTO = fuente.CODCIUDADNACIMIENTO,
                CODPARENTESCO = fuente.CODPARENTESCO,
                TELEFONO = fuente.TELEFONO,
                CELULAR = fuente.CELULAR,
                DIRECCION = fuente.DIRECCION,
                GRUPOSANGUINEO = fuente.GRUPOSANGUINEO,
                CODCIUDADRESIDENCIA = fuente.CODCIUDADRESIDENCIA,
                EMAIL = fuente.EMAIL,
                NOMBRE1 = fuente.NOMBRE1,
                NOMBRE2 = fuente.NOMBRE2,
                APELLIDO1 = fuente.APELLIDO1,
                APELLIDO2 = fuente.APELLIDO2,
                CODESTADOCIVIL = fuente.CODESTADOCIVIL,
                CODSEXO = fuente.CODSEXO,
                CODTIPODISCAPACIDAD = fuente.CODTIPODISCAPACIDAD,
                CODGRADODISCAPACIDAD = fuente.CODGRADODISCAPACIDAD,
                FECHAAFILIACION = fuente.FECHAAFILIACION,
                FECHADESAFILIACION = fuente.FECHADESAFILIACION,
                ESMIGRACION = fuente.ESMIGRACION,
                CODENTIDAD = fuente.CODENTIDAD
            };
            return destino;
        }

        /// <summary>
        /// Mapear la lista origen de NovPeriodicaExt_MFM_TO a NovPeriodica_MPE_TO
        /// </summary>
        /// <param name="listaFuente"></param>
        /// <returns></returns>
        public static List<NovPeriodica_MPE_TO> NovPeriodicaMap(List<NovPeriodicaExt_MFM_TO> listaFuente)
        {
            // Builds a new list of NovPeriodica_MPE_TO with one entry per source element, in the
            // same order. An empty input gives an empty list, and a null list throws
            // NullReferenceException.
            List<NovPeriodica_MPE_TO> listaResultado = new List<NovPeriodica_MPE_TO>();

            foreach (var itemLista in listaFuente)
            {
                NovPeriodica_MPE_TO item = NovPeriodicaMap(itemLista);

                listaResultado.Add(item);
            }

            return listaResultado;
        }

        /// <summary>
        /// Mapeo NovPeriodicaExt_MFM_TO a NovPeriodica_MPE_TO
        /// </summary>
        /// <param name="fuente"></param>
        /// <returns></returns>
        public static NovPeriodica_MPE_TO NovPeriodicaMap(NovPeriodicaExt_MFM_TO fuente)
        {
            // Copies 15 properties, the same set MapNovPeriodicaToExt copies back. The audit
            // values USUARIOCREACION, FECHACREACION, USUARIOMODIFICACION and FECHAMODIFICACION are
            // taken from the source, not stamped with the current user or time.
            NovPeriodica_MPE_TO destino = new NovPeriodica_MPE_TO()
            {
                CODNOVPERIODICA = fuente.CODNOVPERIODICA,
                CODAFILIADO = fuente.CODAFILIADO,
                CODFACTOR = fuente.CODFACTOR,
                CODTERCERO = fuente.CODTERCERO,
                VALOR = fuente.VALOR,
                FECHAINICIAL = fuente.FECHAINICIAL,
                FECHAFINAL = fuente.FECHAFINAL,
                CODORIGEN = fuente.CODORIGEN,
                DETORIGEN = fuente.DETORIGEN,
                USUARIOCREACION = fuente.USUARIOCREACION,
                FECHACREACION = fuente.FECHACREACION,
                USUARIOMODIFICACION = fuente.USUARIOMODIFICACION,
                FECHAMODIFICACION = fuente.FECHAMODIFICACION,
                CODCONEXION = fuente.CODCONEXION,
                ESTADO = fuente.ESTADO
            };
            return destino;
        }

        /// <summary>
        /// Mapear la lista origen de EmbargoExt_MFM_TO a Embargo_MPE_TO
        /// </summary>
        /// <param name="listaFuente"></param>
        /// <returns></returns>
        public static List<Embargo_MPE_TO> EmbargoMap(List<EmbargoExt_MFM_TO> listaFuente)
        {
            // One new Embargo_MPE_TO per element, with the order preserved. An empty input gives
            // an empty list, and a null list throws when the foreach begins.
            List<Embargo_MPE_TO> listaResultado = new List<Embargo_MPE_TO>();

            foreach (var itemLista in listaFuente)
            {
                Embargo_MPE_TO item = EmbargoMap(itemLista);

                listaResultado.Add(item);
            }

            return listaResultado;
        }

        /// <summary>
        /// Mapeo EmbargoExt_MFM_TO a Embargo_MPE_TO
        /// </summary>
        /// <param name="fuente"></param>
        /// <returns></returns>
        public static Embargo_MPE_TO EmbargoMap(EmbargoExt_MFM_TO fuente)
        {
            // Copies 27 properties, the same set MapEmbargoToExt copies in reverse. VALORTOTAL and
            // VALORACUMULADO are copied independently, and nothing here relates one to the other.
            Embargo_MPE_TO destino = new Embargo_MPE_TO()
            {
                CODEMBARGO = fuente.CODEMBARGO,
                CODAFILIADO = fuente.CODAFILIADO,
                NUMEROOFICIO = fuente.NUMEROOFICIO,
                PROCESO = fuente.PROCESO,
                CODJUZGADO = fuente.CODJUZGADO,
                CODEMBARGOTIPO = fuente.CODEMBARGOTIPO,
                DEMANDANTETIPO = fuente.DEMANDANTETIPO,
                NUMDOCDEMANDANTE = fuente.NUMDOCDEMANDANTE,
                APELLIDOSDEMANDANTE = fuente.APELLIDOSDEMANDANTE,
                NOMBRESDEMANDANTE = fuente.NOMBRESDEMANDANTE,
                ESCUENTADEMANDANTE = fuente.ESCUENTADEMANDANTE,
                CODBANCO = fuente.CODBANCO,
                TIPOCUENTA = fuente.TIPOCUENTA,
                NUMEROCUENTA = fuente.NUMEROCUENTA,
                VALORTOTAL = fuente.VALORTOTAL,
                VALORACUMULADO = fuente.VALORACUMULADO,
                OBSERVACIONES = fuente.OBSERVACIONES,
                FECHAEMBARGO = fuente.FECHAEMBARGO,
                FECHAOFICIO = fuente.FECHAOFICIO,
                USUARIOCREACION = fuente.USUARIOCREACION,
                FECHACREACION = fuente.FECHACREACION,
                USUARIOMODIFICACION = fuente.USUARIOMODIFICACION,
                FECHAMODIFICACION = fuente.FECHAMODIFICACION,
                CODCONEXION = fuente.CODCONEXION,
                NUMERODESEMBARGO = fuente.NUMERODESEMBARGO,
                FECHADESEMBARGO = fuente.FECHADESEMBARGO,
                FECHAOFICIODESEMBARGO = fuente.FECHAOFICIODESEMBARGO,
            };
            return destino;
        }
        #endregion

        #region Mapeo de Entidades TO

        /// <summary>
        /// Mapear la lista origen de PrestacionEconomica_MPE_TO a PrestacionEconomicaExt_MPE_TO
        /// </summary>
        /// <param name="listaFuente"></param>
        /// <returns></returns>
        public static List<PrestacionEconomicaExt_MPE_TO> PrestacionEconomicaExtMap(List<PrestacionEconomica_MPE_TO> listaFuente)
        {
            // Starts the reverse direction, from plain _TO types into Ext types. Here the
            // single-object method has its own Map...ToExt name rather than sharing an overloaded
            // name. The result keeps the order and count of listaFuente, an empty input gives an
            // empty list, and a null list throws.
            List<PrestacionEconomicaExt_MPE_TO> listaResultado = new List<PrestacionEconomicaExt_MPE_TO>();

            foreach (var itemLista in listaFuente)
            {
                PrestacionEconomicaExt_MPE_TO item = MapPrestacionEconomicaToExt(itemLista);
                listaResultado.Add(item);
            }

            return listaResultado;
        }

        /// <summary>
        /// Mapeo PrestacionEconomica_MPE_TO a PrestacionEconomicaExt_MPE_TO
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public static PrestacionEconomicaExt_MPE_TO MapPrestacionEconomicaToExt(PrestacionEconomica_MPE_TO source)
        {
            // Copies 56 properties: the 55 that PrestacionEconomicaMap copies for the non-_TO
            // types, plus ESHISLABCONSOLIDADA. A null source throws on the first read inside the
            // initializer.
            PrestacionEconomicaExt_MPE_TO destino = new PrestacionEconomicaExt_MPE_TO()
            {
                CODPRESTACIONECONOMICA = source.CODPRESTACIONECONOMICA,
                NUMEROSOLICITUD = source.NUMEROSOLICITUD,
                FECHASOLICITUD = source.FECHASOLICITUD,
                NUMERONURF = source.NUMERONURF,
                FECHANURF = source.FECHANURF,
                CODTIPOPRESTACION = source.CODTIPOPRESTACION,
                CODCLASIFICACION = source.CODCLASIFICACION,
                CODEMPLEADO = source.CODEMPLEADO,
                CODTIPOSOLICITANTE = source.CODTIPOSOLICITANTE,
                CODSOLICITANTE = source.CODSOLICITANTE,
                SOLICITANTE = source.SOLICITANTE,
                USUARIOASIGNADO = source.USUARIOASIGNADO,
                OBSERVACIONES = source.OBSERVACIONES,
                CODTIPOFUNCIONARIO = source.CODTIPOFUNCIONARIO,
                CODMOTIVOSOLICITUD = source.CODMOTIVOSOLICITUD,
                MONTOSOLICITADO = source.MONTOSOLICITADO,
                EDAD = source.EDAD,
                FECHASTATUS = source.FECHASTATUS,
                CODTIPOTERCERO = source.CODTIPOTERCERO,
                CODLUGARNOTIFICACION = source.CODLUGARNOTIFICACION,
                DIRECCION = source.DIRECCION,
                TELEFONO = source.TELEFONO,
                MOVIL = source.MOVIL,
                EMAIL = source.EMAIL,
                CODCIUDAD = source.CODCIUDAD,
                CODPOSTAL = source.CODPOSTAL,
                OBSDATOSNOTIFICACION = source.OBSDATOSNOTIFICACION,
                LUGARNOTIFICACIONOTRO = source.LUGARNOTIFICACIONOTRO,
                CODTIPOTRAMITE = source.CODTIPOTRAMITE,
                CARGARHISTORIA = source.CARGARHISTORIA,
                CODESTADOPRESTACION = source.CODESTADOPRESTACION,
                CODMOTIVODESISTIMIENTO = source.CODMOTIVODESISTIMIENTO,
                OBSDESISTIMIENTO = source.OBSDESISTIMIENTO,
                CODENTIDAD = source.CODENTIDAD,
                FECHACREACION = source.FECHACREACION,
                FECHAESTADO = source.FECHAESTADO,
                APLICOCRONOGRAMA = source.APLICOCRONOGRAMA,
                CODCRONOGRAMA = source.CODCRONOGRAMA,
                VALOR = source.VALOR,
                RESPUESTAPAGO = source.RESPUESTAPAGO,
                FECHAPAGO = source.FECHAPAGO,
                CODRESULTADOPRESTACION = source.CODRESULTADOPRESTACION,
                ESMIGRACION = source.ESMIGRACION,
                VALORES = source.VALORES,
                VALORPAGO = source.VALORPAGO,
                USUARIOCERTIFICADO = source.USUARIOCERTIFICADO,
                USUARIODOCUMENTOS = source.USUARIODOCUMENTOS,
                VALORFOMAG = source.VALORFOMAG,
                FECHALIQUIDACION = source.FECHALIQUIDACION,
                VALOREMBARGOS = source.VALOREMBARGOS,
                VALOREMBARGOSFOMAG = source.VALOREMBARGOSFOMAG,
                USUARIOFOMAG = source.USUARIOFOMAG,
                FECHAFIN = source.FECHAFIN,
                VALORREPORTADO = source.VALORREPORTADO,
                ESHISLABCONSOLIDADA = source.ESHISLABCONSOLIDADA,
                CODPRESTACIONESTADOTRAMITE = source.CODPRESTACIONESTADOTRAMITE
            };
            return destino;
        }

        /// <summary>
        /// Mapear la lista origen de PrestacionInformacion_MPE_TO a PrestacionInformacionExt_MPE_TO
        /// </summary>
        /// <param name="listaFuente"></param>
        /// <returns></returns>
        public static List<PrestacionInformacionExt_MPE_TO> PrestacionInformacionExtMap(List<PrestacionInformacion_MPE_TO> listaFuente)
        {
            // Maps each PrestacionInformacion_MPE_TO to a new PrestacionInformacionExt_MPE_TO
            // through MapPrestacionInformacionToExt, keeping the order; an empty list gives an
            // empty list.
            List<PrestacionInformacionExt_MPE_TO> listaResultado = new List<PrestacionInformacionExt_MPE_TO>();

            foreach (var itemLista in listaFuente)
            {
                PrestacionInformacionExt_MPE_TO item = MapPrestacionInformacionToExt(itemLista);
                listaResultado.Add(item);
            }

            return listaResultado;
        }

        /// <summary>
        /// Mapeo PrestacionInformacion_MPE_TO a PrestacionInformacionExt_MPE_TO
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public static PrestacionInformacionExt_MPE_TO MapPrestacionInformacionToExt(PrestacionInformacion_MPE_TO source)
        {
            // Copies 24 properties, six more than PrestacionInformacionMap: the CODREGIMENPENSION,
            // CODCARGOEMPRESA, CODCARGONIVEL and CODDEPENDENCIA codes plus the
            // CODREGIMENCESANTIASFG and REGIMENCESANTIASFG pair.
            PrestacionInformacionExt_MPE_TO destino = new PrestacionInformacionExt_MPE_TO()
            {
                CODPRESTACIONECONOMICA = source.CODPRESTACIONECONOMICA,
                CODEMPLEADO = source.CODEMPLEADO,
                NOMBRES = source.NOMBRES,
                APELLIDOS = source.APELLIDOS,
                TIPODOCUMENTO = source.TIPODOCUMENTO,
                NUMDOCUMENTO = source.NUMDOCUMENTO,
                EMAIL = source.EMAIL,
                MOVIL = source.MOVIL,
                CODTIPODOCUMENTO = source.CODTIPODOCUMENTO,
                REGIMENCESANTIA = source.REGIMENCESANTIA,
                REGIMENPENSION = source.REGIMENPENSION,
                CARGOEMPRESA = source.CARGOEMPRESA,
                CARGONIVEL = source.CARGONIVEL,
                DEPENDENCIA = source.DEPENDENCIA,
                CIUDAD = source.CIUDAD,
                DEPARTAMENTO = source.DEPARTAMENTO,
                CODREGIMENCESANTIA = source.CODREGIMENCESANTIA,
                CODREGIMENPENSION = source.CODREGIMENPENSION,
                CODCARGOEMPRESA = source.CODCARGOEMPRESA,
                CODCARGONIVEL = source.CODCARGONIVEL,
                CODDEPENDENCIA = source.CODDEPENDENCIA,
                CODCIUDAD = source.CODCIUDAD,
                CODREGIMENCESANTIASFG = source.CODREGIMENCESANTIASFG,
                REGIMENCESANTIASFG = source.REGIMENCESANTIASFG
            };
            return destino;
        }

        /// <summary>
        /// Mapear la lista origen de RespuestaPrestacion_MPE_TO a RespuestaPrestacionExt_MPE_TO
        /// </summary>
        /// <param name="listaFuente"></param>
        /// <returns></returns>
        public static List<RespuestaPrestacionExt_MPE_TO> RespuestaPrestacionExtMap(List<RespuestaPrestacion_MPE_TO> listaFuente)
        {
            // One new RespuestaPrestacionExt_MPE_TO per element through
            // MapRespuestaPrestacionToExt, with the count and order unchanged; a null list throws
            // at the foreach.
            List<RespuestaPrestacionExt_MPE_TO> listaResultado = new List<RespuestaPrestacionExt_MPE_TO>();

            foreach (var itemLista in listaFuente)
            {
                RespuestaPrestacionExt_MPE_TO item = MapRespuestaPrestacionToExt(itemLista);
                listaResultado.Add(item);
            }

            return listaResultado;
        }

        /// <summary>
        /// Mapeo RespuestaPrestacion_MPE_TO a RespuestaPrestacionExt_MPE_TO
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public static RespuestaPrestacionExt_MPE_TO MapRespuestaPrestacionToExt(RespuestaPrestacion_MPE_TO source)
        {
            // Copies the same 24 properties that RespuestaPrestacionMap reads, with no conversion.
            // The initializer runs after the constructor, so these values override any defaults
            // the constructor sets.
            RespuestaPrestacionExt_MPE_TO destino = new RespuestaPrestacionExt_MPE_TO()
            {
                CODPRESTACIONECONOMICA = source.CODPRESTACIONECONOMICA,
                CODRESULTADOSECRETARIA = source.CODRESULTADOSECRETARIA,
                CODRESULTADOFOMAG = source.CODRESULTADOFOMAG,
                MOTIVO = source.MOTIVO,
                FECHANOTIFICACION = source.FECHANOTIFICACION,
                CODACTOADMINISTRATIVO = source.CODACTOADMINISTRATIVO,
                FECHAACTOADMINISTRATIVO = source.FECHAACTOADMINISTRATIVO,
                NUMEROACTOADMINISTRATIVO = source.NUMEROACTOADMINISTRATIVO,
                CODACTOACLARATORIO = source.CODACTOACLARATORIO,
                FECHAACTOACLARATORIO = source.FECHAACTOACLARATORIO,
                NUMEROACTOACLARATORIO = source.NUMEROACTOACLARATORIO,
                FECHAENVIOPROYECTOACTO = source.FECHAENVIOPROYECTOACTO,
                FECHAENVIOORDENPAGO = source.FECHAENVIOORDENPAGO,
                FECHARECHAZADOSECRETARIA = source.FECHARECHAZADOSECRETARIA,
                FECHARECIBIDOHOJAREVISION = source.FECHARECIBIDOHOJAREVISION,
                FECHAORDENPAGODEVUELTA = source.FECHAORDENPAGODEVUELTA,
                FECHAPAGO = source.FECHAPAGO,
                ACTIVARGESTIONAR = source.ACTIVARGESTIONAR,
                CODTIPONOTIFICACION = source.CODTIPONOTIFICACION,
                FECHAEFECTOFISCAL = source.FECHAEFECTOFISCAL,
                CODACTOREVOCATORIA = source.CODACTOREVOCATORIA,
                FECHAACTOREVOCATORIA = source.FECHAACTOREVOCATORIA,
                NUMEROACTOREVOCATORIA = source.NUMEROACTOREVOCATORIA,
                OBSERVACIONFOMAG = source.OBSERVACIONFOMAG,
            };
            return destino;
        }

        /// <summary>
        /// Mapear la lista origen de PagoCesantia_MCL_TO a PagoCesantiaExt_MCL_TO
        /// </summary>
        /// <param name="listaFuente"></param>
        /// <returns></returns>
        public static List<PagoCesantiaExt_MCL_TO> PagoCesantiaExtMap(List<PagoCesantia_MCL_TO> listaFuente)
        {
            // Unlike PagoCesantiaMap, this direction delegates each element to a single-object
            // mapper, MapPagoCesantiaToExt, which callers can also use on one record.
            List<PagoCesantiaExt_MCL_TO> listaResultado = new List<PagoCesantiaExt_MCL_TO>();

            foreach (var itemLista in listaFuente)
            {
                PagoCesantiaExt_MCL_TO item = MapPagoCesantiaToExt(itemLista);
                listaResultado.Add(item);
            }

            return listaResultado;
        }

        /// <summary>
        /// Mapeo PagoCesantia_MCL_TO a PagoCesantiaExt_MCL_TO
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public static PagoCesantiaExt_MCL_TO MapPagoCesantiaToExt(PagoCesantia_MCL_TO source)
        {
            // Copies the same 16 properties as the inline loop in PagoCesantiaMap. The account
            // data TIPOCUENTA, CODBANCO and NUMCUENTA passes through unchanged.
            PagoCesantiaExt_MCL_TO destino = new PagoCesantiaExt_MCL_TO()
            {
                CODPAGOCESANTIA = source.CODPAGOCESANTIA,
                PERIODO = source.PERIODO,
                NUMVINCULACION = source.NUMVINCULACION,
                CODENTIDAD = source.CODENTIDAD,
                CODTIPOVALORCESANTIA = source.CODTIPOVALORCESANTIA,
                VALOR = source.VALOR,
                CODEMPLEADO = source.CODEMPLEADO,
                DTF = source.DTF,
                FECHAREPORTE = source.FECHAREPORTE,
                FECHAPAGOINTERES = source.FECHAPAGOINTERES,
                CODESTADOPAGOCESANTIA = source.CODESTADOPAGOCESANTIA,
                TIPOCUENTA = source.TIPOCUENTA,
                CODBANCO = source.CODBANCO,
                NUMCUENTA = source.NUMCUENTA,
                CODCRONOGRAMA = source.CODCRONOGRAMA,
                RESPUESTAPAGO = source.RESPUESTAPAGO,
            };
            return destino;
        }

        /// <summary>
        /// Mapear la lista origen de Afiliado_MPE_TO a AfiliadoExt_MFM_TO
        /// </summary>
        /// <param name="listaFuente"></param>
        /// <returns></returns>
        public static List<AfiliadoExt_MFM_TO> AfiliadoExtMap(List<Afiliado_MPE_TO> listaFuente)
        {
            // Produces a new AfiliadoExt_MFM_TO list with one entry per source, in the same order;
            // empty gives empty, and a null list throws.
            List<AfiliadoExt_MFM_TO> listaResultado = new List<AfiliadoExt_MFM_TO>();

            foreach (var itemLista in listaFuente)
            {
                AfiliadoExt_MFM_TO item = MapAfiliadoToExt(itemLista);

                listaResultado.Add(item);
            }

            return listaResultado;
        }

        /// <summary>
        /// Mapeo Afiliado_MPE_TO a AfiliadoExt_MFM_TO
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public static AfiliadoExt_MFM_TO MapAfiliadoToExt(Afiliado_MPE_TO source)
        {
            // Exact reverse of AfiliadoMap over the same 27 properties. Adding a property to one
            // of the two mappers without the other makes round trips drop its value.
            AfiliadoExt_MFM_TO destino = new AfiliadoExt_MFM_TO()
            {
                CODAFILIADO = source.CODAFILIADO,
                CODTIPODOCUMENTO = source.CODTIPODOCUMENTO,
                NUMERODOCUMENTO = source.NUMERODOCUMENTO,
                CODTIPOAFILIADO = source.CODTIPOAFILIADO,
                CODAFILIADOREF = source.CODAFILIADOREF,
                ACTIVO = source.ACTIVO,
                FECHANACIMIENTO = source.FECHANACIMIENTO,
                CODCIUDADNACIMIENTO = source.CODCIUDADNACIMIENTO,
                CODPARENTESCO = source.CODPARENTESCO,
                TELEFONO = source.TELEFONO,
                CELULAR = source.CELULAR,
                DIRECCION = source.DIRECCION,
                GRUPOSANGUINEO = source.GRUPOSANGUINEO,
                CODCIUDADRESIDENCIA = source.CODCIUDADRESIDENCIA,
                EMAIL = source.EMAIL,
                NOMBRE1 = source.NOMBRE1,
                NOMBRE2 = source.NOMBRE2,
                APELLIDO1 = source.APELLIDO1,
                APELLIDO2 = source.APELLIDO2,
                CODESTADOCIVIL = source.CODESTADOCIVIL,
                CODSEXO = source.CODSEXO,
                CODTIPODISCAPACIDAD = source.CODTIPODISCAPACIDAD,
                CODGRADODISCAPACIDAD = source.CODGRADODISCAPACIDAD,
                FECHAAFILIACION = source.FECHAAFILIACION,
                FECHADESAFILIACION = source.FECHADESAFILIACION,
                ESMIGRACION = source.ESMIGRACION,
                CODENTIDAD = source.CODENTIDAD
            };
            return destino;
        }

        /// <summary>
        /// Mapear la lista origen de NovPeriodica_MPE_TO a NovPeriodicaExt_MFM_TO
        /// </summary>
        /// <param name="listaFuente"></param>
        /// <returns></returns>
        public static List<NovPeriodicaExt_MFM_TO> NovPeriodicaExtMap(List<NovPeriodica_MPE_TO> listaFuente)
        {
            // One new NovPeriodicaExt_MFM_TO per element through MapNovPeriodicaToExt; the order
            // and count are preserved.
            List<NovPeriodicaExt_MFM_TO> listaResultado = new List<NovPeriodicaExt_MFM_TO>();

            foreach (var itemLista in listaFuente)
            {
                NovPeriodicaExt_MFM_TO item = MapNovPeriodicaToExt(itemLista);

                listaResultado.Add(item);
            }

            return listaResultado;
        }

        /// <summary>
        /// Mapeo NovPeriodica_MPE_TO a NovPeriodicaExt_MFM_TO
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public static NovPeriodicaExt_MFM_TO MapNovPeriodicaToExt(NovPeriodica_MPE_TO source)
        {
            // Reverse of NovPeriodicaMap over the same 15 properties; ESTADO and the audit
            // properties are copied, not recomputed.
            NovPeriodicaExt_MFM_TO destino = new NovPeriodicaExt_MFM_TO()
            {
                CODNOVPERIODICA = source.CODNOVPERIODICA,
                CODAFILIADO = source.CODAFILIADO,
                CODFACTOR = source.CODFACTOR,
                CODTERCERO = source.CODTERCERO,
                VALOR = source.VALOR,
                FECHAINICIAL = source.FECHAINICIAL,
                FECHAFINAL = source.FECHAFINAL,
                CODORIGEN = source.CODORIGEN,
                DETORIGEN = source.DETORIGEN,
                USUARIOCREACION = source.USUARIOCREACION,
                FECHACREACION = source.FECHACREACION,
                USUARIOMODIFICACION = source.USUARIOMODIFICACION,
                FECHAMODIFICACION = source.FECHAMODIFICACION,
                CODCONEXION = source.CODCONEXION,
                ESTADO = source.ESTADO
            };
            return destino;
        }

        /// <summary>
        /// Mapear la lista origen de Embargo_MPE_TO a EmbargoExt_MFM_TO
        /// </summary>
        /// <param name="listaFuente"></param>
        /// <returns></returns>
        public static List<EmbargoExt_MFM_TO> EmbargoExtMap(List<Embargo_MPE_TO> listaFuente)
        {
            // One new EmbargoExt_MFM_TO per element through MapEmbargoToExt, in the original
            // order; an empty list gives an empty list.
            List<EmbargoExt_MFM_TO> listaResultado = new List<EmbargoExt_MFM_TO>();

            foreach (var itemLista in listaFuente)
            {
                EmbargoExt_MFM_TO item = MapEmbargoToExt(itemLista);

                listaResultado.Add(item);
            }

            return listaResultado;
        }

        /// <summary>
        /// Mapeo Embargo_MPE_TO a EmbargoExt_MFM_TO
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public static EmbargoExt_MFM_TO MapEmbargoToExt(Embargo_MPE_TO source)
        {
            // Reverse of EmbargoMap over the same 27 properties. The demandante, bank account and
            // desembargo values are copied as a whole set, with no checks between them.
            EmbargoExt_MFM_TO destino = new EmbargoExt_MFM_TO()
            {
                CODEMBARGO = source.CODEMBARGO,
                CODAFILIADO = source.CODAFILIADO,
                NUMEROOFICIO = source.NUMEROOFICIO,
                PROCESO = source.PROCESO,
                CODJUZGADO = source.CODJUZGADO,
                CODEMBARGOTIPO = source.CODEMBARGOTIPO,
                DEMANDANTETIPO = source.DEMANDANTETIPO,
                NUMDOCDEMANDANTE = source.NUMDOCDEMANDANTE,
                APELLIDOSDEMANDANTE = source.APELLIDOSDEMANDANTE,
                NOMBRESDEMANDANTE = source.NOMBRESDEMANDANTE,
                ESCUENTADEMANDANTE = source.ESCUENTADEMANDANTE,
                CODBANCO = source.CODBANCO,
                TIPOCUENTA = source.TIPOCUENTA,
                NUMEROCUENTA = source.NUMEROCUENTA,
                VALORTOTAL = source.VALORTOTAL,
                VALORACUMULADO = source.VALORACUMULADO,
                OBSERVACIONES = source.OBSERVACIONES,
                FECHAEMBARGO = source.FECHAEMBARGO,
                FECHAOFICIO = source.FECHAOFICIO,
                USUARIOCREACION = source.USUARIOCREACION,
                FECHACREACION = source.FECHACREACION,
                USUARIOMODIFICACION = source.USUARIOMODIFICACION,
                FECHAMODIFICACION = source.FECHAMODIFICACION,
                CODCONEXION = source.CODCONEXION,
                NUMERODESEMBARGO = source.NUMERODESEMBARGO,
                FECHADESEMBARGO = source.FECHADESEMBARGO,
                FECHAOFICIODESEMBARGO = source.FECHAOFICIODESEMBARGO,
            };
            return destino;
        }
        #endregion
    }
}
