/*
 * Collects the packets that make up one document under a sequence number, and reports whether the
 * document is complete and whether a confirmation has arrived. A packet with a positive ImageCount
 * is a header that sets how many images to expect. Any other packet is an image and is stored. A
 * document can be started from either kind of packet or from a confirmation, and later packets or
 * a confirmation are merged in through AddPacket and AddConfirmation.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Linq.Expressions;
using System.Xml.Serialization;

using DraviTia;
using PribeDex;

namespace EvbeVio
{
    public class briraRaDocument
    {
        private int ImagesReceived = 0;
        /// <summary>
        /// -1 means no header packet has been seen yet, so the expected count is still unknown.
        /// </summary>
        private int ImagesExpected = -1;
        public List<ELROLIADataFileParsing> Images = new List<ELROLIADataFileParsing>();
        private uint seqNum;
        bool isConfirmed = false;
        private DraviTia.DocumentConfirmation documentConfirmation = null;

        //constructor
        public briraRaDocument(ELROLIADataFileParsing newPacket)
        {
            if (newPacket.ImageCount > 0)
            {
                ImagesExpected = newPacket.ImageCount;
                seqNum = newPacket.sequenceNumber;
            }
            else
            {
                seqNum = newPacket.sequenceNumber;
                Images.Add(newPacket);     // add the image
                ImagesReceived++;
            }
        }

        /// <summary>
        /// Splits packets the same way as the packet constructor. Every call overwrites the
        /// sequence number with that of the latest packet.
        /// </summary>
        public void AddPacket(ELROLIADataFileParsing newPacket)
        {
            if (newPacket.ImageCount > 0)
            {
                ImagesExpected = newPacket.ImageCount;
                seqNum = newPacket.sequenceNumber;
            }
            else
            {
                seqNum = newPacket.sequenceNumber;
                Images.Add(newPacket);     // add the image
                ImagesReceived++;
            }
        }

        //constructor
        public briraRaDocument(DocumentConfirmation documentConfirmation)
        {
            this.documentConfirmation = documentConfirmation;
            this.seqNum = documentConfirmation.SequenceNumber;
        }

        public void AddConfirmation(DocumentConfirmation documentConfirmation)
        {
            this.documentConfirmation = documentConfirmation;
        }

        public uint SequenceNumber
        {
            get { return this.seqNum; }
        }

        public DocumentConfirmation DocumentConfirmation
        {
            get { return this.documentConfirmation; }
        }

        public bool IsConfirmed
        {
            get
            {
                if (this.documentConfirmation == null)
                    return false;
                return true;
            }
        }

        public bool IsDocumentComplete
        {
            get
            {
                // Example: with no header (-1) and two images stored, the first test fails but the
                // second passes, so the document is complete. With a header of 5 and 3 images
                // received, it is not complete.
                if (ImagesExpected == ImagesReceived)
                {
                    return true;
                }
                else if (ImagesExpected < 3 && Images.Count() >= 2)
                {
                    return true;
                }
                return false;
            }
        }
    }
}
