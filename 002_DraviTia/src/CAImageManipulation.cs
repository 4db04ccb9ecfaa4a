using System;
using System.Xml;
namespace DraviTia
{
    public class CAImageManipulation:CAMessage
    {
        private OperationMode opmode;
        // I can't simply use OperationsMode enum here for the manpulation type 
        // because the generic CAImageManipulationClient(Service) can't be compiled.
        /// <summary>
        /// 0 is counter clockwise (left)
        /// 1 is clockwise (right)
        /// 2 is flip horizontal
        /// 3 is flip vertical
        /// 4 is crop using same front and back image points
        /// 5 is crop using front image points back image has no points
        /// 6 is inverting the image
        /// </summary>
        private int imageManipulation;
        private string frontImage;
        private string backImage;

        public override CAMessageType Type
        {
            get{ return CAMessageType.CAImageManipulation; }
        }
        /// <summary>
        /// Gets the Operation Mode.
        /// </summary>
        public OperationMode Operation
        {
            get
            {
                return opmode;
            }
        }
        /// <summary>
        /// Gets the Image Manipulation operation to perform.
        /// 0 is counter clockwise (left)
        /// 1 is clockwise (right)
        /// 2 is flip horizontal
        /// 3 is flip vertical
        /// 4 is crop using same front and back image points
        /// 5 is crop using front image points back image has no points
        /// 6 is inverting the image
        /// 7 is Enable image bypass
        /// 8 is Disable image bypass
        /// 9 is Deskew both sides
        /// 10 is Deskew front
        /// 11 is Deskew back
        /// 12 is Crop and deskew both sides
        /// 13 is Crop and deskew front
        /// 14 is Crop and deskew back
        /// </summary>
        public int ManipulationToPerform
        {
            get
            {
                return imageManipulation;
            }
        }
        /// <summary>
        /// Gets the front image path.
        /// </summary>
        public string FrontImagePath
        {
            get
            {
                return frontImage;
            }
        }
        /// <summary>
        /// Gets the back image path. If the message is a request
        /// message from the client, then this will be a path to a
        /// file name the image manipulation service will save data to.
        /// </summary>
        public string BackImagePath
        {
            get
            {
                return backImage;
            }
        }
        private bool manipSuccessful = false;
        /// <summary>
        /// Gets the indication of image manipulation successful.
        /// </summary>
        public bool ManipulationSuccessful
        {
            get
            {
                return manipSuccessful;
            }
        }

        /// <summary>
        /// Front and back images are used in this method. To operate
        /// the client with a back path only is not advised. If you want
        /// to manipulate only a back images use the backside constructor.
        /// </summary>
        /// <param name="mode"></param>
        /// <param name="manipulationToPerform"></param>
        /// <param name="frontImagePath"></param>
        /// <param name="backImagePath"></param>
        public CAImageManipulation(OperationMode mode, int manipulationToPerform, string frontImagePath, string backImagePath)
        {
            opmode = mode;
            imageManipulation = manipulationToPerform;
            frontImage = frontImagePath;
            backImage = backImagePath;

            InitializeMessage();
            //derived classes really only need to specify type,
            //but I want to view it with xmlwriter
            XmlElement xTop = Doc.CreateElement(this.Type.ToString());

            XmlElement xSub = Doc.CreateElement("Operation");
            xSub.InnerText = opmode.ToString();
            xTop.AppendChild(xSub);

            xSub = Doc.CreateElement("ManipulationToPerform");
            xSub.InnerText = imageManipulation.ToString();
            xTop.AppendChild(xSub);

            if (frontImage != null)
            {
                xSub = Doc.CreateElement("FrontImagePath");
                xSub.InnerText = frontImage;
                xTop.AppendChild(xSub);
            }
            if (backImage != null)
            {
                xSub = Doc.CreateElement("BackImagePath");
                xSub.InnerText = backImage;
                xTop.AppendChild(xSub);
            }

            Doc.FirstChild.AppendChild(xTop);
        }
        /// <summary>
        /// Use only front image manipulation. Specify the operation mode. 
        /// If you pretree 0 = left 1 = right and you pass a valid image 
        /// then the image will be rotated 90 degrees left or right.
        /// </summary>
        /// <param name="mode"></param>
        /// <param name="manipulationToPerform"></param>
        /// <param name="frontImagePath"></param>
        public CAImageManipulation(OperationMode mode, int manipulationToPerform, string frontImagePath)
        {
            opmode = mode;
            imageManipulation = manipulationToPerform;
            frontImage = frontImagePath;

            InitializeMessage();
            //derived classes really only need to specify type,
            //but I want to view it with xmlwriter
            XmlElement xTop = Doc.CreateElement(this.Type.ToString());

            XmlElement xSub = Doc.CreateElement("Operation");
            xSub.InnerText = opmode.ToString();
            xTop.AppendChild(xSub);

            xSub = Doc.CreateElement("ManipulationToPerform");
            xSub.InnerText = imageManipulation.ToString();
            xTop.AppendChild(xSub);

            if (frontImage != null)
            {
                xSub = Doc.CreateElement("FrontImagePath");
                xSub.InnerText = frontImage;
                xTop.AppendChild(xSub);
            }

            Doc.FirstChild.AppendChild(xTop);
        }
        /// <summary>
        /// Use for service sending result back to the client.
        /// </summary>
        /// <param name="mode"></param>
        /// <param name="rotateSuccess"></param>
        public CAImageManipulation(OperationMode mode, bool rotateSuccess)
        {
            opmode = mode;
            manipSuccessful = rotateSuccess;

            InitializeMessage();
            //derived classes really only need to specify type,
            //but I want to view it with xmlwriter
            XmlElement xTop = Doc.CreateElement(this.Type.ToString());

            XmlElement xSub = Doc.CreateElement("Operation");
            xSub.InnerText = opmode.ToString();
            xTop.AppendChild(xSub);

            xSub = Doc.CreateElement("ManipulationSuccessful");
            xSub.InnerText = manipSuccessful.ToString();
            xTop.AppendChild(xSub);

            Doc.FirstChild.AppendChild(xTop);
        }

        /// <summary>
        /// For server.
        /// </summary>
        /// <param name="DocIn"></param>
        public CAImageManipulation(XmlDocument DocIn)
        {
            Doc = DocIn;
            XmlNode op = Doc.GetElementsByTagName("Operation").Item(0);
            opmode = (OperationMode)Enum.Parse(typeof(OperationMode), op.FirstChild.Value.ToString());

            XmlNodeList rotNode = Doc.GetElementsByTagName("ManipulationToPerform");
            if (rotNode.Count > 0)
            {
                imageManipulation = int.Parse(rotNode.Item(0).InnerText);
            }
            rotNode = Doc.GetElementsByTagName("FrontImagePath");
            if (rotNode.Count > 0)
                frontImage = rotNode.Item(0).InnerText;

            rotNode = Doc.GetElementsByTagName("BackImagePath");
            if (rotNode.Count > 0)
                backImage = rotNode.Item(0).InnerText;

            rotNode = Doc.GetElementsByTagName("ManipulationSuccessful");
            if (rotNode.Count > 0)
                manipSuccessful = bool.Parse(rotNode.Item(0).InnerText);
        }
    }
}
