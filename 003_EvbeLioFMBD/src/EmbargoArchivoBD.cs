/*
 * Loads two lists for one payment schedule code with raw SQL run through an FMContexto built on
 * the inherited Motor: the distinct entities that receive payments for that schedule, and the
 * embargo rows whose withheld amounts are paid out. Both methods splice the schedule code into the
 * query text through Motor.Sql.Cadena and run it immediately. The methods are independent and can
 * be called in any order, sharing only the context.
 */
using EVROLIN.HG.BD;
using EvbeLio.FM.BD.Contexto;
using EvbeLio.FM.Modelo;
using EvbeLio.PE.Modelo;
using System.Collections.Generic;
using System.Linq;
using Entidad_MH = EvbeLio.PP.Modelo.Entidad_MH;

namespace EvbeLio.FM.BD
{
    /// <summary>
    /// Métodos de Acceso a Datos para Conceptos de Embargos.
    /// </summary>
    public class EmbargoArchivoBD : BaseBD
    {
        /// <summary>
        /// Created once per instance in the constructor and shared by both queries.
        /// </summary>
        private readonly FMContexto _contexto;

        /// <summary>
        /// Constructor.
        /// </summary>
        public EmbargoArchivoBD(Motor MotorBD) : base(MotorBD)
        {
            _contexto = new FMContexto(Motor);
        }

        /// <summary>
        /// Métodos que se encarga de cargar la tabla de entidades a la que se pagarán los recursos. 
        /// </summary>
        public List<Entidad_MH> CargarEntidadeLista(string codCronogramaTexto)
        {
            // DISTINCT collapses duplicates when several prestaciones in the schedule point to the
            // same entity. The column names must match the properties of Entidad_MH for the row
            // mapping.
            string Query = @"SELECT DISTINCT E.CODENTIDAD, E.CODCONEXION, E.USARAPI
                FROM PRESTACIONECONOMICA_TPE PE
                INNER JOIN ENTIDAD_TH E ON PE.CODENTIDAD = E.CODENTIDAD
                WHERE PE.CODCRONOGRAMA = " + Motor.Sql.Cadena(codCronogramaTexto);

            // ToList runs the query at once; a schedule with no prestaciones yields an empty list.
            var query = _contexto.Database.SqlQuery<Entidad_MH>(Query).ToList();
            return query;
        }

        /// <summary>
        /// Método que se encargar de cargar la tabla embargos a procesar. 
        /// </summary>
        public List<EmbargoArchivoItem> CargarEmbargoLista(string codCronogramaTexto)
        {
            // Only active affiliates with novelties of origin 2 in state 'R' are kept. The embargo
            // must have no NUMERODESEMBARGO, and VALORTOTAL must exceed VALORACUMULADO, with nulls
            // read as 0. For example, total 500 and accumulated 500 is excluded. VALORPAGADO sums
            // the matching LFD.VALOR per group. ANIOEMBARGO is null when FECHAEMBARGO is null.
            string Query = @"SELECT
                '0820' SUCURSALORIGEN,
                '1234' SUCURSALDESTINO,
                E.CODEMBARGOTIPO TIPOPROCESO,
                E.PROCESO PROCESO,
                E.CODJUZGADO JUZGADO,
                E.NUMEROCUENTA NUMEROCUENTA,
                SUM(LFD.VALOR) VALORPAGADO,
                E.DEMANDANTETIPO TIPODOCUMENTODEMANDANTE,
                E.NUMDOCDEMANDANTE NUMERODOCUMENTODEMANDANTE,
                A.CODTIPODOCUMENTO TIPODOCUMENTOFUNCIONARIO,
                A.NUMERODOCUMENTO NUMERODOCUMENTOFUNCIONARIO,
                E.APELLIDOSDEMANDANTE APELLIDOSDEMANDANTE,
                E.NOMBRESDEMANDANTE NOMBRESDEMANDANTE,
                TRIM(A.APELLIDO1 || ' ' || A.APELLIDO2) APELLIDOSFUNCIONARIO,
                TRIM(A.NOMBRE1 || ' ' || A.NOMBRE2) NOMBRESFUNCIONARIO,
                T.CODCIUDAD CODIGODANE,
                '0000' CLASEJUZGADO,
                '000' NUMEROJUZGADO,
                CASE WHEN E.FECHAEMBARGO IS NOT NULL THEN TO_NUMBER(TO_CHAR(FECHAEMBARGO, 'yyyy')) END ANIOEMBARGO,
                E.NUMEROOFICIO NUMEROEXPEDIENTE,
                '00' INSTANCIA
                FROM PRESTACIONECONOMICA_TPE PE
                INNER JOIN PRESTACIONINFORMACION_TPE PI ON PE.CODPRESTACIONECONOMICA = PI.CODPRESTACIONECONOMICA
                INNER JOIN AFILIADO_TFM A ON PI.CODTIPODOCUMENTO = A.CODTIPODOCUMENTO AND PI.NUMDOCUMENTO = A.NUMERODOCUMENTO
                INNER JOIN NOVPERIODICA_TFM NP ON A.CODAFILIADO = NP.CODAFILIADO
                INNER JOIN EMBARGO_TFM E ON NP.DETORIGEN = E.CODEMBARGO
                INNER JOIN TERCEROS_TFM T ON E.CODJUZGADO = T.CODTERCERO
                INNER JOIN LIQUIDACIONFACTORDETALLE_TPE LFD ON PE.CODPRESTACIONECONOMICA = LFD.CODPRESTACIONECONOMICA AND NP.CODFACTOR = LFD.CODFACTOR
                WHERE PE.CODCRONOGRAMA = " + Motor.Sql.Cadena(codCronogramaTexto) + @"
                AND A.ACTIVO = '1'
                AND NP.CODORIGEN = 2
                AND NP.ESTADO = 'R'
                AND (CASE WHEN E.VALORTOTAL IS NULL THEN 0 ELSE E.VALORTOTAL END) > (CASE WHEN E.VALORACUMULADO IS NULL THEN 0 ELSE E.VALORACUMULADO END)
                AND (E.NUMERODESEMBARGO IS NULL OR E.NUMERODESEMBARGO = '')
                GROUP BY
                E.CODEMBARGOTIPO,
                E.PROCESO,
                E.CODJUZGADO,
                E.NUMEROCUENTA,
                E.DEMANDANTETIPO,
                E.NUMDOCDEMANDANTE,
                A.CODTIPODOCUMENTO,
                A.NUMERODOCUMENTO,
                E.APELLIDOSDEMANDANTE,
                E.NOMBRESDEMANDANTE,
                A.APELLIDO1, A.APELLIDO2,
                A.NOMBRE1, A.NOMBRE2,
                T.CODCIUDAD,
                E.FECHAEMBARGO,
                E.NUMEROOFICIO";

            // Column aliases above map by name onto EmbargoArchivoItem properties; quoted literals
            // arrive as fixed text in every row.
            var query = _contexto.Database.SqlQuery<EmbargoArchivoItem>(Query).ToList();
            return query;
        }
    }
}
