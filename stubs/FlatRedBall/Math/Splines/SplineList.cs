// Stand-in for the FlatRedBall engine: SplineList, the splines of a spline file (.splx).
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml.Linq;
using Microsoft.Xna.Framework;

namespace FlatRedBall.Math.Splines
{
    public class SplineList : List<Spline>
    {
        /// <summary>The first spline whose Name equals name, or null.</summary>
        public Spline FindByName(string name)
        {
            for (int i = 0; i < Count; i++)
            {
                if (this[i].Name == name)
                {
                    return this[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Reads a spline file. Schema (attributes default to 0):
        /// <code>
        /// &lt;SplineList&gt;
        ///   &lt;Spline Name=""&gt;
        ///     &lt;SplinePoint Time="" X="" Y="" Z="" /&gt; ... (in time order)
        ///   &lt;/Spline&gt;
        /// &lt;/SplineList&gt;
        /// </code>
        /// A missing file throws FileNotFoundException.
        /// </summary>
        public static SplineList FromFile(string path)
        {
            XDocument document;
            using (Stream stream = File.OpenRead(path))
            {
                document = XDocument.Load(stream);
            }

            SplineList list = new SplineList();
            foreach (XElement splineElement in document.Root.Elements("Spline"))
            {
                Spline spline = new Spline();
                XAttribute name = splineElement.Attribute("Name");
                spline.Name = name == null ? null : name.Value;
                foreach (XElement pointElement in splineElement.Elements("SplinePoint"))
                {
                    spline.Add(new SplinePoint(
                        new Vector3(Read(pointElement, "X"), Read(pointElement, "Y"), Read(pointElement, "Z")),
                        Read(pointElement, "Time")));
                }
                list.Add(spline);
            }
            return list;
        }

        static float Read(XElement element, string attributeName)
        {
            XAttribute attribute = element.Attribute(attributeName);
            return attribute == null ? 0 : float.Parse(attribute.Value, CultureInfo.InvariantCulture);
        }
    }
}
