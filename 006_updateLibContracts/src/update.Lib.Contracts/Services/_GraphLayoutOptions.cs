namespace update.Lib.Contracts.Services
{
    using System.CodeDom.Compiler;
    using System.Xml.Serialization;

    [GeneratedCode("update.xsd.codegenerator.wcf", "8.0")]
    public class GraphLayoutOptions
    {

        public GraphLayoutOptions()
        {
            LayerSpacing = 20;
            VertexSpacing = 20;
            PositionMode = 2;
            EdgeRouting = "Orthogonal";
        }

        public string Algorithm { get; set; }

        public int PositionMode { get; set; }

        public string EdgeRouting { get; set; }

        public int VertexSpacing { get; set; }

        public int LayerSpacing { get; set; }

        public string Orientation { get; set; }
    }
}
