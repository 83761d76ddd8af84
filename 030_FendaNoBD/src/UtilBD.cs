/*
 * Reads single values from the FM database for calendar and lookup tasks. Each query method opens
 * its own FM.DapperBD on Motor.CadenaConexionFM, builds the SQL text inline, reads one value
 * through SeleccionarRegistro and disposes the DapperBD. The alias and configuration readers turn
 * a blank result into an empty string, and their ConvertTo variants trim the text and convert it
 * with Convert.ChangeType. SumaDiasHabilesAsync calls DiasNoHabilesAsync repeatedly to widen a
 * date range until its count of non-working days stops growing.
 */
using Dapper;
using FendaNo.Comun;
using FendaNo.Modelo;

namespace FendaNo.BD
{
    public class UtilBD : BaseBD
    {
        public UtilBD(Motor motor) : base(motor)
        {
        }

        public async Task<Decimal?> DiasHabiles(DateTime fechaIni, DateTime fechaFin, Int32 codCalendario)
        {

            using (var dapperBD = new FM.DapperBD(Motor, Motor.CadenaConexionFM))
            {
                // BDComun.ConvertToDate supplies the date text spliced into the call to
                // DIASHABILES_FH, and DUAL provides the single row that carries the result.
                string query = $"SELECT DIASHABILES_FH({BDComun.ConvertToDate(fechaIni)}, {BDComun.ConvertToDate(fechaFin)}, {codCalendario}) DIAS FROM DUAL";
                return await dapperBD.SeleccionarRegistro<Decimal?>(query);
            }
        }

        public async Task<DateTime?> FechaFinHabil(DateTime fechaIni, int dias, int codCalendario)
        {
            using (var dapperBD = new FM.DapperBD(Motor, Motor.CadenaConexionFM))
            {
                string query = $"SELECT FECHAFINHABIL_FH({BDComun.ConvertToDate(fechaIni)}, {dias}, {codCalendario}) FECHA FROM DUAL";
                return await dapperBD.SeleccionarRegistro<DateTime?>(query);
            }
        }

        public async Task<string> CargarAliasNumero(string codAliasNumero, string codEntrada)
        {
            using (var dapperBD = new FM.DapperBD(Motor, Motor.CadenaConexionFM))
            {
                // Single quotes in each argument are doubled so the value stays inside its quoted
                // literal; a null argument interpolates as nothing and becomes ''.
                string query = $"SELECT CODSALIDA FROM ALIASNUMERODET_TFM WHERE CODALIASNUMERO = '{codAliasNumero?.Replace("'", "''")}' AND CODENTRADA = '{codEntrada?.Replace("'", "''")}'";
                var registro = await dapperBD.SeleccionarRegistro<string>(query);
                return string.IsNullOrWhiteSpace(registro) ? string.Empty : registro;
            }
        }

        public async Task<List<T>> CargarAliasNumeroConvertToList<T>(string codAliasNumero, string codEntrada)
        {
            string registro = await CargarAliasNumero(codAliasNumero, codEntrada);
            // A blank alias yields a one-element list holding default(T), for example 0 for int,
            // rather than an empty list.
            if (string.IsNullOrWhiteSpace(registro))
                return new List<T>() { default(T) };

            string[] lista = registro.Split(',');

            // Example: "1, 2,3" with T = int gives [1, 2, 3]; a piece ChangeType cannot convert
            // throws, as does a nullable T such as int?.
            var filtro = lista.Select(x => (T)Convert.ChangeType(x.Trim(), typeof(T))).ToList();
            return filtro;
        }
        public async Task<T> CargarAliasNumeroConvertTo<T>(string codAliasNumero, string codEntrada)
        {
            string registro = await CargarAliasNumero(codAliasNumero, codEntrada);
            if (string.IsNullOrWhiteSpace(registro))
                return default(T);

            // The whole trimmed text is converted as one value, so "1,2" with T = int throws a
            // FormatException.
            var filtro = (T)Convert.ChangeType(registro.Trim(), typeof(T));
            return filtro;
        }

        public async Task<string> CargarConfiguracion(string codConfiguracion)
        {
            using (var dapperBD = new FM.DapperBD(Motor, Motor.CadenaConexionFM))
            {
                string query = "SELECT CONFIGURACION FROM CONFIGURACION2_TH WHERE CODCONFIGURACION = '" + codConfiguracion?.Replace("'", "''") + "'";
                var registro = await dapperBD.SeleccionarRegistro<string>(query);
                return string.IsNullOrWhiteSpace(registro) ? string.Empty : registro;
            }
        }

        public async Task<T> CargarConfiguracionConvertTo<T>(string codConfiguracion)
        {
            string registro = await CargarConfiguracion(codConfiguracion);
            // A blank configuration returns default(T), such as 0 or false, instead of attempting
            // a conversion.
            if (string.IsNullOrWhiteSpace(registro))
                return default(T);

            var filtro = (T)Convert.ChangeType(registro.Trim(), typeof(T));
            return filtro;
        }/// <summary>
         /// Método para calcular los días no hábiles entre dos fechas dado un calendario
         /// </summary>
         /// <param name="CodCalendario"></param>
         /// <param name="FechaIni"></param>
         /// <param name="FechaFin"></param>
         /// <returns></returns>
        public async Task<decimal> DiasNoHabilesAsync(decimal CodCalendario, DateTime FechaIni, DateTime FechaFin)
        {
            // Formatear las fechas para la consulta SQL
            string fechaInicial = FechaIni.ToString("yyyy-MM-dd HH:mm:ss");
            // Both dates keep their time of day, so a FechaIni of 10:00 leaves out a FECHANOHABIL
            // stored at midnight of that same day.
            string fechaFinal = FechaFin.ToString("yyyy-MM-dd HH:mm:ss");

            // BETWEEN includes both ends, so non-working days that fall on FechaIni or FechaFin
            // are counted.
            using (var dapperBD = new FM.DapperBD(Motor, Motor.CadenaConexionFM))
            {
                // Consulta SQL
                string query = $@"SELECT COUNT(*) 
                            FROM CalendarioDet_TH
                            WHERE CODCALENDARIO = {CodCalendario}
                            AND FECHANOHABIL BETWEEN TO_DATE('{fechaInicial}', 'YYYY-MM-DD HH24:MI:SS')
                            AND TO_DATE('{fechaFinal}', 'YYYY-MM-DD HH24:MI:SS')";
                // Ejecutar la consulta
                return await dapperBD.SeleccionarRegistro<decimal>(query);
            }
        }        /// <summary>
             /// Método para hallar una fecha teniendo en cuenta, la fecha inicial y un número de días hábiles
             /// </summary>
             /// <param name="CodCalendario"></param>
             /// <param name="FechaIni"></param>
             /// <param name="DiasHabiles"></param>
             /// <returns></returns>
        public async Task<DateTime> SumaDiasHabilesAsync(int CodCalendario, DateTime FechaIni, int DiasHabiles)
        {
            decimal dFestivos;
            // dFestivos holds the previous pass's count; starting at 0 means any non-working day
            // found on the first pass widens the range.
            dFestivos = 0;

            DateTime dFechaIni = new DateTime();
            dFechaIni = FechaIni;
            // FechaIni counts as the first working day, so five days first end four days later.
            if (DiasHabiles == 0)
                return FechaIni;

            DateTime dFechaFin = new DateTime();
            dFechaFin = dFechaIni.AddDays(DiasHabiles - 1);

            //' Si existen días festivos dentro del periodo FechaIni / FechaFin
            //' Ampliamos el periodo de forma recursiva
            while (true)
            {
                var dFestivosAnt = dFestivos;
                dFestivos = await DiasNoHabilesAsync(CodCalendario, dFechaIni, dFechaFin);
                if (dFestivos > dFestivosAnt)
                {
                    // Each pass recounts from FechaIni over the widened range. Example: start day
                    // 1, 5 days: day 1 to day 5 holds 2 non-working days, so the end moves to day
                    // 7; if day 1 to day 7 still holds 2, the loop stops and returns day 7.
                    dFechaFin = dFechaIni.AddDays(DiasHabiles + (double)(dFestivos - 1));
                }
                else
                {
                    break;
                }
            }
            return dFechaFin;
        }
    }
}
