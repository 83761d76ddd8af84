namespace EVROLIN.HG.Proceso
{
    /// <summary>
    /// Texto de estado para el usuario. Los textos se escriben ya en el idioma de la aplicación (español) y no hay
    /// tabla ni recurso de traducción en este código: Traducir los devuelve tal como llegan.
    /// </summary>
    public static class Traduccion
    {
        public static string Traducir(string Texto)
        {
            return Texto;
        }
    }
}
