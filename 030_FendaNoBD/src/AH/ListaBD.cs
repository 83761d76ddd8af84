/*
 * Builds a code-to-description dictionary for selection lists by composing a SELECT over
 * caller-given table and columns and running it through DapperBD.
 */
using FendaNo.BD.FM;
using FendaNo.Comun;

namespace FendaNo.BD.AH;

public class ListaBD : BaseBD {
    private readonly string _cadenaConexion;

    public ListaBD(Motor motor, string cadenaConexion) : base(motor) {
        _cadenaConexion = cadenaConexion;
    }

    public async Task<Dictionary<string, string>> ObtenerLista(string tabla, string campoCodigo, string campoDescripcion, string condicion = "") {
        using var dapperBD = new DapperBD(base.Motor, _cadenaConexion);
        // Tabla PAIS, fields ID and NOMBRE, condicion ACTIVO = 1 yield SELECT ID CODIGO, NOMBRE
        // DESCRIPCION FROM PAIS WHERE ACTIVO = 1.
        var consulta = $"SELECT {campoCodigo} CODIGO, {campoDescripcion} DESCRIPCION FROM {tabla}{(!string.IsNullOrWhiteSpace(condicion) ? " WHERE " + condicion : "")}";
        if (!Util.EsConsultaValida(consulta))
            throw new ApplicationException("La consulta para la lista de selección no es válida");
        var resultado = await dapperBD.SeleccionarListaDinamica(consulta);
        // No rows returns null, not an empty dictionary.
        if (resultado == null || !resultado.Any())
            return null;
        return resultado.ToDictionary(x => x["CODIGO"].ToString(), x => x["DESCRIPCION"].ToString());
    }
}
