/*
 * Frames NMEA 0183 sentences out of a serial byte stream, logs each one to the main grid and feeds
 * parsed values to a separate NMEA window. TryBuffer measures one sentence from '$' through CR LF.
 * AddPacket takes those framed bytes, keeps only printable characters for the grid text and, for
 * sentences whose bytes 1 and 2 are 'G' and 'P', splits the comma fields, logs the three-letter
 * type and, for RMC, copies fields into the window's text boxes. Construction adds a View menu
 * entry and a legend panel to the main form, so Global.frmMain must already exist. Two static
 * methods write fixed byte sequences to Global.comportA when it is open, and three lookups turn
 * talker, sentence and manufacturer codes into descriptions.
 */
using System;
using System.Drawing;
using System.IO.Ports;
using System.Text;
using System.Windows.Forms;


namespace SerialMon
{
    /// <summary>
    /// Hooks NMEA handling into ParserBase by overriding Name, SetColumns, TryBuffer and AddPacket;
    /// besides the menu item it holds no state of its own, and pnlLegend comes from the base class.
    /// </summary>
    class ParserNMEA0183 : ParserBase
    {
        /// <summary>
        /// The View menu entry for the NMEA window; created and wired to its Click handler in
        /// InitMenues.
        /// </summary>
        ToolStripMenuItem mnuViewNMEA0183;

 
        /// <summary>
        /// Builds the menu entry and legend panel as part of construction, so each new instance
        /// inserts one more menu item and one more panel into the main form.
        /// </summary>
        public ParserNMEA0183()
        {
            InitMenues();

        }

        /// <summary>
        /// Display name for this parser, a fixed string that does not depend on any state.
        /// </summary>
        public override string Name
        {
            get { return "NMEA 0183"; }
        }

        /// <summary>
        /// Only hides columns: the direction column and the four custom columns. Nothing is made
        /// visible here, so any column hidden earlier stays hidden unless some other call shows it
        /// again.
        /// </summary>
        public override void SetColumns()
        {
            Global.frmMain.fgcProtocolDirection.Visible = false;
            Global.frmMain.fgcCustom1.Visible = false;
            Global.frmMain.fgcCustom2.Visible = false;
            Global.frmMain.fgcCustom3.Visible = false;
            Global.frmMain.fgcCustom4.Visible = false;

        }
        /// <summary>
        /// Returns the byte count of one complete sentence beginning at start, or 0 when the bytes
        /// there are not a sentence or not yet complete. A sentence must begin with '$' and end
        /// with CR immediately followed by LF, and the count includes both. Example: '$' at start =
        /// 5, CR at index 20 and LF at 21 leave p = 22, giving 22 - 5 = 17.
        /// </summary>
        public override int TryBuffer(ref Buffer buffer, int start, int length)
        {
            // p is an absolute index into buffer, and it is compared directly against length, so
            // length works as an exclusive upper index rather than a count measured from start.
            int p = start;

            // Any first byte other than '$' is rejected at once with 0, the same value returned
            // for an unfinished sentence, so the result alone does not tell these apart.
            if (buffer[p] != '$') return 0;

            // Scans forward for CR; reaching length before finding one returns 0, treating the
            // sentence as not yet complete.
            while (buffer[p] != 0x0d) { if (++p >= length) return 0; }
            // Steps past the CR so the next read looks at the byte right after it.
            p++;
            // LF must come directly after the CR. The post-increment leaves p one past the LF, so
            // p - start counts every byte including CR and LF.
            if (buffer[p++] == 0x0a) return p - start;

            // A CR followed by any byte other than LF also yields 0.
            return 0;
        }

        /// <summary>
        /// True only for bytes 32 through 126, the printable ASCII range. Control bytes such as CR
        /// and LF, and every byte above 126, are dropped by AddPacket's grid text.
        /// </summary>
        bool PrintableChar(byte b)
        {
            if (b < 32) return false;
            if (b > 126) return false;
            return true;
        }

        /// <summary>
        /// Turns one framed sentence into a grid row and, for 'GP' sentences, also updates the NMEA
        /// window. packet is expected to be exactly the bytes TryBuffer measured, ending in CR LF,
        /// because the last two bytes are cut off before the fields are split. Each call adds one
        /// grid row and advances Global.packetcounter, whatever the sentence type.
        /// </summary>
        public override void AddPacket(byte[] packet, DateTime dt, string portname, string cabledir)
        {
            String monitortext, s;
            // Passed to the grid as Color.Empty; no branch in this method assigns another color.
            Color monitoringcolor = Color.Empty;
            int i;

            // Grid text keeps only printable bytes, so '$GPRMC,...*hh' followed by CR LF shows as
            // '$GPRMC,...*hh' with the line ending gone; other control bytes inside the sentence
            // vanish as well.
            monitortext = "";
            foreach (byte b in packet) if (PrintableChar(b)) monitortext += (char)b;



            // Only sentences with 'G' at index 1 and 'P' at index 2 are parsed further; index 0 is
            // the '$' that TryBuffer required. All other sentences skip this block but still reach
            // the grid below.
            if (packet[1] == 'G' && packet[2] == 'P')
            {
                // Capacity packet.Length is enough, because at most that many characters are
                // appended.
                StringBuilder sb = new StringBuilder(packet.Length);
                // Stops two bytes short to drop the trailing CR and LF.
                for (i = 0; i < packet.Length - 2; i++)
                {
                    // Casting byte to char maps each byte to the char with the same code, so bytes
                    // above 127 become chars in the U+0080 to U+00FF range rather than being
                    // decoded as UTF-8.
                    sb.Append((char)packet[i]);
                }

                string line = sb.ToString();

                // Splits on commas only; the '*hh' checksum is not removed and stays attached to
                // the text of the last field. Adjacent commas give empty strings, so field
                // positions keep their meaning when a value is missing.
                var data = line.Split(',');

                // Skips '$' and the two-letter talker: for '$GPRMC', data[0] is '$GPRMC' and
                // characters 3 through 5 give 'RMC'.
                s = data[0].Substring(3, 3);

                // Only the RMC case reads fields. The other named cases have empty bodies and so
                // act exactly like types that are not listed: they go straight to the message-type
                // log below.
                switch (s)
                {
                   
                    case "RMA":
                        break;
                    case "RMB":
                        break;
                    // Standard RMC field order: 1 UTC time, 2 status, 3 latitude, 4 N/S, 5
                    // longitude, 6 E/W, 7 speed over ground, 8 course, 9 date. Only the values are
                    // shown here. Status and hemisphere letters are not displayed, and a sentence cut
                    // short before the date fills nothing.
                    case "RMC":
                        // Ten fields means at least nine commas after the type word; this one
                        // check covers every index from 1 to 9 read below.
                        if (data.Length < 10) break;
                        // SetFormText takes the text box by ref; values are copied as received
                        // text, with no parsing or unit conversion, so a time such as '123519'
                        // appears exactly like that.
                        Global.frmNMEA0183.SetFormText(ref Global.frmNMEA0183.txtTime, data[1]);
                        // Because the N/S letter in data[4] is skipped, a southern latitude looks
                        // the same as a northern one in the window.
                        Global.frmNMEA0183.SetFormText(ref Global.frmNMEA0183.txtLat, data[3]);
                        // Likewise the E/W letter in data[6] is skipped, so western and eastern
                        // longitudes look alike.
                        Global.frmNMEA0183.SetFormText(ref Global.frmNMEA0183.txtLon, data[5]);
                        // Speed and course are shown as sent; in the RMC sentence speed is in
                        // knots and course in degrees.
                        Global.frmNMEA0183.SetFormText(ref Global.frmNMEA0183.txtSpeed, data[7]);
                        Global.frmNMEA0183.SetFormText(ref Global.frmNMEA0183.txtDirection, data[8]);
                        // If the sentence has exactly ten fields, data[9] is the last one and
                        // still carries the '*hh' checksum suffix; in longer RMC sentences the
                        // date field arrives without it.
                        Global.frmNMEA0183.SetFormText(ref Global.frmNMEA0183.txtDate, data[9]);
                        break;
                    case "GGA":
                        break;
                    case "VTG":
                        break;
                    case "GSA":
                        break;
                    case "GSV":
                        break;

                }

                // Every 'GP' sentence is logged with its three-letter type and timestamp,
                // including types with no case above and types that are not listed at all.
                Global.frmNMEA0183.AddMsgType(s, dt);

                   

            }








            // The prefix ++ advances the shared counter before it is used, so the first row gets
            // one more than the counter's starting value. The five empty strings leave those
            // packet fields blank, and the raw packet, CR LF included, is kept next to the
            // filtered text.
            Global.frmMain.AddPacketToGrid(Packet.BuildPacket(++Global.packetcounter, dt, cabledir, "", "", "", "", "", monitortext, packet), monitoringcolor);
        }


        /// <summary>
        /// Writes one fixed byte sequence to port A only when that port exists and is open;
        /// otherwise it does nothing and raises no error. Being static, it needs no parser
        /// instance.
        /// </summary>
        public static void SendGMouseStart()
        {
            if (Global.comportA != null && Global.comportA.IsOpen==true)

            {
                // Written exactly as listed. This array matches the second array in SendGMouseStop
                // except at index 5 and index 7.
                byte[] cmd = new byte[] { 160, 162, 0, 2, 188, 1, 0, 189, 176, 179 };
                // Writes through BaseStream, so the bytes go out unchanged, with no text encoding
                // or newline added by SerialPort.
                Global.comportA.BaseStream.Write(cmd, 0, cmd.Length);
            }



     



        }

        /// <summary>
        /// Sends two fixed byte sequences one after the other on port A when it exists and is open;
        /// the order is fixed, and nothing is read back between them.
        /// </summary>
        public static void SendGMouseStop()
        {

            // Same guard as SendGMouseStart: a missing or closed port skips both writes.
            if (Global.comportA != null && Global.comportA.IsOpen == true)
            {
                byte[] cmd1 = new byte[] { 0x02, 0x00, 0x01, 0x85, 0x84 };
                // Goes out first, before the longer sequence.
                Global.comportA.BaseStream.Write(cmd1, 0, cmd1.Length);


                // Same layout as the array in SendGMouseStart except at index 5 and index 7.
                byte[] cmd2 = new byte[] { 160, 162, 0, 2, 188, 0, 0, 188, 176, 179 };
                Global.comportA.BaseStream.Write(cmd2, 0, cmd2.Length);





            }

        }





        /// <summary>
        /// Must run after Global.frmMain exists, since it inserts an item into that form's View
        /// menu and adds a control to the form.
        /// </summary>
        void InitMenues()
        {

            // A new item is created each time this runs, replacing whatever the field held before.
            mnuViewNMEA0183 = new System.Windows.Forms.ToolStripMenuItem();
            // 
            // mnuViewNMEA0183
            // 
            this.mnuViewNMEA0183.Name = "mnuViewNMEA0183";
            this.mnuViewNMEA0183.Size = new System.Drawing.Size(132, 22);
            this.mnuViewNMEA0183.Text = "NMEA 0183";
            // Clicking the entry opens the NMEA window through mnuViewNMEA0183_Click.
            this.mnuViewNMEA0183.Click += new System.EventHandler(mnuViewNMEA0183_Click);
            // Inserts at the shared Global.MenuPos and then advances it, so the next entry
            // inserted the same way goes directly below this one.
            Global.frmMain.mnuView.DropDownItems.Insert(Global.MenuPos++, mnuViewNMEA0183);


            // pnlLegend is inherited from the base class; CreateLegendPanel receives four color
            // and label pairs in the order they are listed here.
            pnlLegend = CreateLegendPanel(

               new PanelItem(Color.White, "Normal"),
               new PanelItem(Color.Red, "Garbage"),
               new PanelItem(Color.Magenta, "Checksum error"),
               new PanelItem(Color.Yellow, "Comment"));


            // The panel is added to the main form's controls as it is; its visibility and position
            // are not set here.
            Global.frmMain.Controls.Add(pnlLegend);



        }

        /// <summary>
        /// Show and then BringToFront also raise the window when it is already open but covered by
        /// others. The same form instance, held in Global, is reused on every click.
        /// </summary>
        private void mnuViewNMEA0183_Click(object sender, EventArgs e)
        {
            Global.frmNMEA0183.Show();
            Global.frmNMEA0183.BringToFront();
        }


        /// <summary>
        /// Maps a two-letter talker code to a description through an exact, case-sensitive match,
        /// so 'gp' does not match 'GP'. Any code not listed returns the code followed by ' -
        /// Unknown'; for example 'QQ' gives 'QQ - Unknown'.
        /// </summary>
        string LongTalkerID(string id)
        {
            switch (id)
            {
                case "AG": return "Autopilot - General";
                case "AP": return "Autopilot - Magnetic";
                case "CC": return "Computer - Programmed Calculator (outdated)";
                case "CD": return "Communications - Digital Selective Calling (DSC)";
                case "CM": return "Computer - Memory Data (outdated)";
                case "CS": return "Communications - Satellite";
                case "CT": return "Communications - Radio-Telephone (MF/HF)";
                case "CV": return "Communications - Radio-Telephone (VHF)";
                case "CX": return "Communications - Scanning Receiver";
                case "DE": return "DECCA Navigation (outdated)";
                case "DF": return "Direction Finder";
                case "DM": return "Velocity Sensor, Speed Log, Water, Magnetic";
                case "EC": return "Electronic Chart Display & Information System (ECDIS)";
                case "EP": return "Emergency Position Indicating Beacon (EPIRB)";
                case "ER": return "Engine Room Monitoring Systems";
                case "GP": return "Global Positioning System (GPS)";
                case "HC": return "Heading - Magnetic Compass";
                case "HE": return "Heading - North Seeking Gyro";
                case "HN": return "Heading - Non North Seeking Gyro";
                case "II": return "Integrated Instrumentation";
                case "IN": return "Integrated Navigation";
                case "LA": return "Loran A (outdated)";
                case "LC": return "Loran C";
                case "MP": return "Microwave Positioning System (outdated)";
                case "OM": return "OMEGA Navigation System (outdated)";
                case "OS": return "Distress Alarm System (outdated)";
                case "RA": return "RADAR and/or ARPA";
                case "SD": return "Sounder, Depth";
                case "SN": return "Electronic Positioning System, other/general";
                case "SS": return "Sounder, Scanning";
                case "TI": return "Turn Rate Indicator";
                case "TR": return "TRANSIT Navigation System";
                case "VD": return "Velocity Sensor, Doppler, other/general";
                case "VW": return "Velocity Sensor, Speed Log, Water, Mechanical";
                case "WI": return "Weather Instruments ";
                case "YC": return "Transducer - Temperature (outdated)";
                case "YD": return "Transducer - Displacement, Angular or Linear (outdated)";
                case "YF": return "Transducer - Frequency (outdated)";
                case "YL": return "Transducer - Level (outdated)";
                case "YP": return "Transducer - Pressure (outdated)";
                case "YR": return "Transducer - Flow Rate (outdated)";
                case "YT": return "Transducer - Tachometer (outdated)";
                case "YV": return "Transducer - Volume (outdated)";
                case "YX": return " Transducer";
                case "ZA": return "Timekeeper - Atomic Clock";
                case "ZC": return "Timekeeper - Chronometer";
                case "ZQ": return "Timekeeper - Quartz";
                case "ZV": return "Timekeeper - Radio Update, WWV or WWVH";

            }

            // A null id matches no case and ends up here, and concatenating null with a string
            // treats it as empty, so the result is ' - Unknown'.
            return id + " - Unknown";
        }



        /// <summary>
        /// Public lookup from a three-letter sentence type, the same form AddPacket extracts into
        /// s, to a description. RMA, RMB and RMC return the same text, so the result alone does not
        /// tell them apart.
        /// </summary>
        public string LongMessageType(string id)
        {
            switch (id)
            {
                case "AAM": return "Waypoint Arrival Alarm";
                case "ALM": return "GPS Almanac Data";
                case "APA": return "Autopilot Sentence \"A\"";
                case "APB": return "Autopilot Sentence \"B\"";
                case "ASD": return "Autopilot System Data";
                case "BOD": return "Bearing - Waypoint to Waypoint";
                case "BWC": return "Bearing and Distance to Waypoint - Great Circle";
                case "BWR": return "Bearing and Distance to Waypoint - Rhumb Line";
                case "BWW": return "Bearing - Waypoint to Waypoint";
                case "DBK": return "Depth Below Keel";
                case "DBS": return "Depth Below Surface";
                case "DBT": return "Depth below transducer";
                case "DCN": return "Decca Position";
                case "DPT": return "Depth of Water";
                case "DSC": return "Digital Selective Calling Information";
                case "DSE": return "Extended DSC";
                case "DSI": return "DSC Transponder Initiate";
                case "DSR": return "DSC Transponder Response";
                case "DTM": return "Datum Reference";
                case "FSI": return "Frequency Set Information";
                case "GBS": return "GPS Satellite Fault Detection";
                case "GGA": return "Global Positioning System Fix Data";
                case "GLC": return "Geographic Position, Loran-C";
                case "GLL": return "Geographic Position - Latitude/Longitude";
                case "GRS": return "GPS Range Residuals";
                case "GSA": return "GPS DOP and active satellites";
                case "GST": return "GPS Pseudorange Noise Statistics";
                case "GSV": return "Satellites in view";
                case "GTD": return "Geographic Location in Time Differences";
                case "GXA": return "TRANSIT Position - Latitude/Longitude";
                case "HDG": return "Heading - Deviation & Variation";
                case "HDM": return "Heading - Magnetic";
                case "HDT": return "Heading - True";
                case "HFB": return "Trawl Headrope to Footrope and Bottom";
                case "HSC": return "Heading Steering Command";
                case "ITS": return "Trawl Door Spread 2 Distance";
                case "LCD": return "Loran-C Signal Data";
                case "MSK": return "Control for a Beacon Receiver";
                case "MSS": return "Beacon Receiver Status";
                case "MTW": return "Mean Temperature of Water ";
                case "MWD": return "Wind Direction & Speed";
                case "MWV": return "Wind Speed and Angle";
                case "OLN": return "Omega Lane Numbers";
                case "OSD": return "Own Ship Data";
                case "R00": return "Waypoints in active route";
                case "RMA": return "Recommended Minimum Navigation Information";
                case "RMB": return "Recommended Minimum Navigation Information";
                case "RMC": return "Recommended Minimum Navigation Information";
                case "ROT": return "Rate Of Turn";
                case "RPM": return "Revolutions";
                case "RSA": return "Rudder Sensor Angle";
                case "RSD": return "RADAR System Data";
                case "RTE": return "Routes";
                case "SFI": return "Scanning Frequency Information";
                case "STN": return "Multiple Data ID";
                case "TDS": return "Trawl Door Spread Distance";
                case "TFI": return "Trawl Filling Indicator";
                case "TLL": return "Target Latitude and Longitude";
                case "TPC": return "Trawl Position Cartesian Coordinates";
                case "TPR": return "Trawl Position Relative Vessel";
                case "TPT": return "Trawl Position True";
                case "TRF": return "TRANSIT Fix Data";
                case "TTM": return "Tracked Target Message";
                case "VBW": return "Dual Ground/Water Speed";
                case "VDR": return "Set and Drift";
                case "VHW": return "Water speed and heading";
                case "VLW": return "Distance Traveled through Water";
                case "VPW": return "Speed - Measured Parallel to Wind";
                case "VTG": return "Track made good and Ground speed";
                case "VWR": return "Relative Wind Speed and Angle";
                case "WCV": return "Waypoint Closure Velocity";
                case "WDC": return "Distance to Waypoint - Great Circle";
                case "WDR": return "Distance to Waypoint - Rhumb Line";
                case "WNC": return "Distance - Waypoint to Waypoint";
                case "WPL": return "Waypoint Location";
                case "XDR": return "Cross Track Error - Dead Reckoning";
                case "XTE": return "Cross-Track Error, Measured";
                case "XTR": return "Cross Track Error - Dead Reckoning";
                case "ZDA": return "Time & Date - UTC, day, month, year and local time zone";
                case "ZDL": return "Time and Distance to Variable Point";
                case "ZFO": return "UTC & Time from origin Waypoint";
                case "ZTG": return "UTC & Time to Destination Waypoint";
            }
            // Unmatched types fall back the same way as talker codes; for example 'ABC' returns
            // 'ABC - Unknown'.
            return id + " - Unknown";
        }




        /// <summary>
        /// Maps a three-character manufacturer code to a name through an exact, case-sensitive
        /// match. Codes are not always three letters: some begin with a digit, such as '3SN', or
        /// contain one, such as 'L3A'.
        /// </summary>
        string LongManufacturerID(string id)
        {
            switch (id)
            {
                case "3SN": return "3-S Navigation";
                case "AAR": return "Asian American Resources";
                case "ACE": return "Auto-Comm Engineering Corporation";
                case "ACR": return "ACR Electronics, Inc.";
                case "ACS": return "Arco Solar, Inc.";
                case "ACT": return "Advanced Control Technology";
                case "ADI": return "Aditel";
                case "AGI": return "Airguide Instrument Company";
                case "AHA": return "Autohelm of America";
                case "AIP": return "Aiphone Corporation";
                case "ALD": return "Alden Electronics, Inc.";
                case "AMC": return "Alltek Marine Electronics Corp.";
                case "AMI": return "Advanced Marine Instrumentation, Ltd.";
                case "AMR": return "AMR Systems";
                case "AMT": return "Airmar Technology";
                case "AND": return "Andrew Corporation";
                case "ANS": return "Antenna Specialists";
                case "ANX": return "Analytyx Electronic Systems";
                case "ANZ": return "Anschutz of America";
                case "APC": return "Apelco";
                case "APN": return "American Pioneer, Inc.";
                case "APW": return "Automatic Power, Inc. / Pharos Marine";
                case "APX": return "Amperex, Inc.";
                case "AQC": return "Aqua-Chem, Inc.";
                case "AQD": return "Aquadynamics, Inc.";
                case "AQM": return "Aqua Meter Instrument Company";
                case "ARL": return "Active Research Limited";
                case "ASH": return "Ashtech";
                case "ASP": return "American Solar Power";
                case "ATC": return "Advanced C Technology, Ltd";
                case "ATE": return "Aetna Engineering";
                case "ATM": return "Atlantic Marketing Company, Inc.";
                case "ATR": return "Airtron";
                case "ATV": return "Activation, Inc.";
                case "AVN": return "Advanced Navigation, Inc.";
                case "AWA": return "Awa New Zealand, Limited";
                case "AXN": return "Axiom Navigation, Inc.";
                case "BBG": return "BBG, Inc.";
                case "BBL": return "BBL Industries, Inc.";
                case "BBR": return "BBR and Associates";
                case "BDV": return "Brisson Development, Inc.";
                case "BEC": return "Boat Electric Company";
                case "BGG": return "Bodensee Graavitymeter Geosystems GmbH";
                case "BGS": return "Barringer Geoservice";
                case "BGT": return "Brookes and Gatehouse, Inc.";
                case "BHE": return "BH Electronics";
                case "BHR": return "Bahr Technologies, Inc.";
                case "BLB": return "Bay Laboratories";
                case "BMC": return "BMC";
                case "BME": return "Bartel Marine Electronics";
                case "BMT": return "Bosch Rexroth Ag Marine Technique";
                case "BNI": return "Neil Brown Instrument Systems";
                case "BNS": return "Bowditch Navigation Systems";
                case "BRM": return "Mel Barr Company";
                case "BRO": return "Broadgate, Ltd";
                case "BRY": return "Byrd Industries";
                case "BTH": return "Benthos, Inc.";
                case "BTK": return "Baltek Corporation";
                case "BTS": return "Boat Sentry, Inc.";
                case "BVE": return "Bv Engineering";
                case "BXA": return "Bendix-Avalex, Inc.";
                case "CAI": return "Cambridge Aero Instruments";
                case "CAT": return "Catel";
                case "CBN": return "Cybernet Marine Products";
                case "CCA": return "Copal Corporation of America";
                case "CCC": return "Coastal Communications Company";
                case "CCL": return "Coastal Climate Company";
                case "CCM": return "Coastal Communications";
                case "CDC": return "Cordic Company";
                case "CEC": return "Ceco Communications, Inc.";
                case "CEI": return "Cambridge Engineering, Inc.";
                case "CHI": return "Charles Industries, Ltd.";
                case "CKM": return "Cinkel Marine Electronics Industries";
                case "CMA": return "Societe Nouvelle D'Equiment du Calvados";
                case "CMC": return "Coe Manufacturing Company";
                case "CME": return "Cushman Electronics, Inc.";
                case "CML": return "Cml Microsystems, PLC";
                case "CMN": return "Comnav Marine, Ltd.";
                case "CMP": return "C-Map, s.r.l.";
                case "CMS": return "Coastal Marine Sales Company";
                case "CMV": return "CourseMaster USA, Inc.";
                case "CNI": return "Continental Instruments";
                case "CNS": return "C.N.S. Systems AB";
                case "CNV": return "Coastal Navigator";
                case "CNX": return "Cynex Manufactoring Company";
                case "CPL": return "Computrol, Inc.";
                case "CPN": return "Compunav";
                case "CPS": return "Columbus Positioning, Inc.";
                case "CPT": return "CPT, Inc.";
                case "CRE": return "Crystal Electronics, Limited";
                case "CRO": return "The Caro Group";
                case "CRY": return "Crystek Crystals Corporation";
                case "CSI": return "Communication Systems International, Inc.";
                case "CSM": return "Comsat Maritime Services";
                case "CSR": return "Csr Stockholm";
                case "CST": return "Cast, Inc.";
                case "CSV": return "Combined Services";
                case "CTA": return "Current Alternatives";
                case "CTB": return "Cetec Benmar";
                case "CTC": return "Cell-tech Communications";
                case "CTE": return "Castle Electronics";
                case "CTL": return "C-Tech, Limited";
                case "CTS": return "C-Tech Systems";
                case "CWD": return "Cubic Western Data";
                case "CWV": return "Celwave R.F., Inc.";
                case "CYZ": return "cYz, Inc.";
                case "DAS": return "Dassault Sercel Navigation-Positioning";
                case "DBM": return "Deep Blue Marine";
                case "DCC": return "Dolphin Components Corporation";
                case "DEB": return "Debeg GmbH";
                case "DEC": return "Decca Division, Litton Marine Systems, Bv";
                case "DFI": return "Defender Industries, Inc.";
                case "DGC": return "Digicourse, Inc.";
                case "DME": return "Digital Marine Electronics Corp.";
                case "DMI": return "Datamarine International, Inc.";
                case "DNS": return "Dornier System GmbH";
                case "DNT": return "Del Norte Technology, Inc.";
                case "DOI": return "Digital Oaceans Inc.";
                case "DPS": return "Danaplus, Inc.";
                case "DRL": return "R.L. Drake Company";
                case "DSC": return "Dynascan Corporation";
                case "DTN": return "Dytechna, Ltd";
                case "DYN": return "Dynamote Corporation";
                case "DYT": return "Dytek Laboratories, Inc.";
                case "EAN": return "Euro Avionics Navigationssysteme Gmbh";
                case "EBC": return "Emergency Beacon Corporation";
                case "ECT": return "Echotec, Inc.";
                case "EDO": return "Edo Corporation Electroacoustics Div.";
                case "EEV": return "EEV, Inc.";
                case "EFC": return "Efcom Communication Systems";
                case "EKC": return "Eastman Kodak";
                case "ELA": return "Allied Signal Elac Nautik";
                case "ELD": return "Electronic Devices, Inc.";
                case "ELM": return "ELMAN s.r.l";
                case "EMC": return "Electric Motion Company";
                case "EMS": return "Electro Marine Systems, Inc.";
                case "ENA": return "Energy Analysts, Inc.";
                case "ENC": return "Encron, Inc.";
                case "EPM": return "Epsco Marine";
                case "EPT": return "Eastprint, Inc.";
                case "ERC": return "The Ericsson Corporation";
                case "ESA": return "European Space Agency";
                case "ESC": return "Electronics Emporium, Division Of Esc Products";
                case "ESY": return "E-Systems, Eci Division";
                case "FDN": return "Fluiddyne";
                case "FEC": return "Furuno Electric Company";
                case "FHE": return "Fish Hawk Electronics";
                case "FJN": return "Jon Fluke Company";
                case "FLA": return "Flarm Technolgy";
                case "FLO": return "Floscan Incorporated";
                case "FMM": return "First Mate Marine Autopilots";
                case "FNT": return "Franklin Net and Twine, Limited";
                case "FRC": return "The Fredericks Company";
                case "FST": return "Fastrax Oy";
                case "FTG": return "T.G. Faria Corporation";
                case "FUJ": return "Fujitsu Ten Corporation of America";
                case "FUR": return "Furuno USA, Inc.";
                case "GAM": return "GRE America, Inc.";
                case "GCA": return "Gulf Cellular Associates";
                case "GEC": return "Gec Plessey Semiconductors";
                case "GES": return "Geostar Corporation";
                case "GFC": return "Graphic Controls Corporation";
                case "GFV": return "Gfv Marine Ltd.";
                case "GIS": return "Galax Integrated Systems";
                case "GNV": return "Geonav International";
                case "GPI": return "Global Positioning Instrument Corporation";
                case "GPP": return "GEO++ GmbH";
                case "GPR": return "Global Positioning System Joint Program Office (Rockwell Collins)";
                case "GRM": return "Garmin Corporation";
                case "GSC": return "Gold Star Company, Limited";
                case "GTI": return "Genesis Technology International Ltd";
                case "GTO": return "Gro Electronics";
                case "GVE": return "Guest Corporation";
                case "GVT": return "Great Valley Technology";
                case "HAI": return "Hydragraphic Associates, Ltd";
                case "HAL": return "HAL Communications Corporation";
                case "HAR": return "Harris Corporation";
                case "HIG": return "Hy-Gain";
                case "HIL": return "Philips Navigation A/S";
                case "HIT": return "Hi-Tec";
                case "HMS": return "Hyde Marine Systems, Inc.";
                case "HPK": return "Hewlett-Packard";
                case "HRC": return "Harco Manufacturing Company";
                case "HRT": return "Hart Systems, Inc.";
                case "HTI": return "Heart Interface, Inc.";
                case "HUL": return "Hull Electronics Company";
                case "HWM": return "Honeywell Marine Systems";
                case "IBM": return "Ibm Microelectronics";
                case "ICG": return "Initiative Computing Usa, Inc. Initiative Computing Ag";
                case "ICO": return "Icom of America, Inc.";
                case "IFD": return "International Fishing Devices";
                case "IFI": return "Instruments for Industry";
                case "IME": return "Imperial Marine Equipment";
                case "IMI": return "International Marine Instruments";
                case "IMM": return "ITT MacKay Marine";
                case "IMP": return "Impulse Manufacturing, Inc.";
                case "IMR": return "Ideal Technologies Inc";
                case "IMT": return "International Marketing and Trading, Inc.";
                case "INM": return "Inmar Electronic and Sales, Inc.";
                case "INT": return "Intech, Inc.";
                case "IRT": return "Intera Technologies, Ltd.";
                case "IST": return "Innerspace Technology, Inc.";
                case "ITM": return "Intermarine Electronics, Inc.";
                case "ITR": return "Itera, Limited";
                case "IWW": return "Inland Waterways (Germany)";
                case "JAN": return "Jan Crystals";
                case "JAS": return "Jasco Research Ltd.";
                case "JFR": return "Ray Jefferson";
                case "JMT": return "Japan Marine Telecommunications";
                case "JPI": return "J.P. Instruments";
                case "JRC": return "Japan Radio Company, Inc.";
                case "JRI": return "J-R Industries, Inc.";
                case "JTC": return "J-Tech Associates, Inc.";
                case "JTR": return "Jotron Radiosearch, Ltd.";
                case "KBE": return "KB Electronics, Ltd.";
                case "KBM": return "Kennebec Marine Company";
                case "KEL": return "Knudsen Engineering, Ltd";
                case "KHU": return "Kelvin Hughes Ltd";
                case "KLA": return "Klein Associates, Inc.";
                case "KME": return "Kyushu Matsushita Electric";
                case "KMR": return "King Marine Radio Corporation";
                case "KNC": return "Kongsberg Norcontrols";
                case "KNG": return "King Radio Corporation";
                case "KOD": return "Koden Electronics Company, Ltd.";
                case "KRP": return "Krupp International, Inc.";
                case "KST": return "Kongsberg Seatex A/S";
                case "KVH": return "KVH Company";
                case "KYI": return "Kyocera International, Inc.";
                case "L3A": return "L3 Communications Recorders Division";
                case "LAT": return "Latitude Corporation";
                case "LCI": return "Lasercraft Inc.";
                case "LEC": return "Lorain Electronics Corporation";
                case "LIT": return "Litton Laser Systems";
                case "LMM": return "Lamarche Manufacturing Company";
                case "LRD": return "Lorad";
                case "LSE": return "Littlemore Scientific Engineering";
                case "LSP": return "Laser Plot, Inc.";
                case "LST": return "Lite Systems Engineering";
                case "LTF": return "Littlefuse, Inc.";
                case "LTI": return "Laser Technology, Inc.";
                case "LWR": return "Lowrance Electronics Corportation";
                case "MCA": return "Canadian Marconi Company";
                case "MCI": return "Matsushita Communications";
                case "MCL": return "Micrologic, Inc.";
                case "MDL": return "Medallion Instruments, Inc.";
                case "MDS": return "Marine Data Systems";
                case "MEC": return "Marine Engine Center, Inc.";
                case "MEG": return "Maritec Engineering GmbH";
                case "MES": return "Marine Electronics Service, Inc.";
                case "MEW": return "Matsushita Electric Works";
                case "MFR": return "Modern Products, Ltd";
                case "MFW": return "Frank W. Murphy Manufacturing";
                case "MGN": return "Magellan Corporation";
                case "MGS": return "MG Electronic Sales Corporation";
                case "MIE": return "Mieco, Inc.";
                case "MIM": return "Marconi International Marine Company";
                case "MLE": return "Martha Lake Electronics";
                case "MLN": return "Matlin Company";
                case "MLP": return "Marlin Products";
                case "MLT": return "Miller Technologies";
                case "MMB": return "Marsh-McBirney, Inc.";
                case "MME": return "Marks Marine Engineering";
                case "MMP": return "Metal Marine Pilot, Inc.";
                case "MMS": return "Mars Marine Systems";
                case "MMT": return "Micro Modular Technologies";
                case "MNI": return "Micro-Now Instrument Company";
                case "MNT": return "Marine Technology";
                case "MNX": return "Marinex";
                case "MOT": return "Motorola";
                case "MPI": return "Megapulse, Inc.";
                case "MPN": return "Memphis Net and Twine Company, Inc.";
                case "MQS": return "Marquis Industries, Inc.";
                case "MRC": return "Marinecomp, Inc.";
                case "MRE": return "Morad Electronics Corporation";
                case "MRP": return "Mooring Products of New England";
                case "MRR": return "II Morrow, Inc.";
                case "MRS": return "Marine Radio Service";
                case "MSB": return "Mitsubishi Electric Company, Ltd.";
                case "MSE": return "Master Electronics";
                case "MSF": return "Microsoft Corporation";
                case "MSM": return "Master Mariner, Inc.";
                case "MST": return "Mesotech Systems, Ltd.";
                case "MTA": return "Marine Technical Associates";
                case "MTD": return "Maritel Data Services";
                case "MTG": return "Narine Technical Assistance Group";
                case "MTI": return "Mobile Telesystems, Inc.";
                case "MTK": return "Martech, Inc.";
                case "MTR": return "Mitre Corporation, Inc.";
                case "MTS": return "Mets, Inc.";
                case "MUR": return "Murata Erie North America";
                case "MVX": return "Magnavox Advanced Products and Systems Company";
                case "MXX": return "Maxxima Marine";
                case "NAT": return "Nautech, Limited";
                case "NAU": return "Nauticall";
                case "NAV": return "Navtec, Incorporated";
                case "NEF": return "New England Fishing Gear, Inc.";
                case "NGS": return "Navigation Sciences, Inc.";
                case "NMR": return "Newmar";
                case "NOM": return "Nav-Com, Inc.";
                case "NOR": return "Nortech Surveys (Canada)";
                case "NOV": return "NovAtel Communications, Ltd.";
                case "NSM": return "Northstar Marine";
                case "NTI": return "Northstar Technologies, Inc.";
                case "NTK": return "Novatech Designs, Ltd.";
                case "NTS": return "Navtech Systems";
                case "NUT": return "Nautitech Pty, Ltd";
                case "NVC": return "Navico";
                case "NVO": return "Navionics, s.p.a.";
                case "NVS": return "Navstar";
                case "NWC": return "Naval Warfare Center";
                case "OAR": return "O.A.R. Corporation";
                case "ODE": return "Ocean Data Equipment Corporation";
                case "ODN": return "Odin Electronics, Inc.";
                case "OHB": return "OHB Systems";
                case "OIN": return "Ocean instruments, Inc.";
                case "OKI": return "Oki Electronic Industry Company";
                case "OLY": return "Navstar Limited (Polytechnic Electronics)";
                case "OMN": return "Omnetics";
                case "OMT": return "Omnitech A/Ss";
                case "ORB": return "Orbcomm";
                case "ORE": return "Ocean Research";
                case "OSI": return "Offshore Systems Intl.";
                case "OSL": return "Offshore Systems, Ltd.";
                case "OTK": return "Ocean Technology";
                case "PCE": return "Pace";
                case "PCM": return "pSea Marine Systems";
                case "PDM": return "Prodelco Marine Systems";
                case "PLA": return "Plath, C. Division of Litton";
                case "PLI": return "Pilot Instruments";
                case "PMI": return "Pernicka Marine Products";
                case "PMP": return "Pacific Marine Products";
                case "PNL": return "Points North, Ltd";
                case "PRK": return "Perko, Inc.";
                case "PSM": return "Pearce-Simpson";
                case "PST": return "Pointstar A/S";
                case "PTC": return "Petro-Com";
                case "PTG": return "P.T.I./Guest";
                case "PTH": return "Pathcom, Inc.";
                case "RAC": return "Racal Marine, Inc.";
                case "RAE": return "RCA Astro-Electronics";
                case "RAY": return "Raytheon Marine Company";
                case "RCA": return "RCA Service Company";
                case "RCH": return "Roach Engineering";
                case "RCI": return "Rochester Instruments, Inc.";
                case "RDC": return "USCG R&D CENTER";
                case "RDI": return "Radar Devices";
                case "RDM": return "Ray-Dar Manufacturing Company";
                case "REC": return "Ross Engineering Company";
                case "RFP": return "Rolfite Products, Inc.";
                case "RGC": return "RCS Global Communications, Inc.";
                case "RGL": return "Riegl Laser Measurement Systems";
                case "RGY": return "Regency Electronics, Inc.";
                case "RLK": return "Reelektronika.NL";
                case "RME": return "Racal Marine Electronics";
                case "RMR": return "RCA Missile and Surface Radar";
                case "RSL": return "Ross Laboratories, Inc.";
                case "RSM": return "Robertson-Shipmate, USA";
                case "RTH": return "PARTHUS";
                case "RTN": return "Robertson Tritech Nyaskaien A/S";
                case "RWI": return "Rockwell International";
                case "SAE": return "Stn Atlas Elektronic GmbH";
                case "SAI": return "SAIT, Inc.";
                case "SAJ": return "Saj Instrument AB";
                case "SAL": return "Consilium Marine AB";
                case "SAP": return "Systems Engineering & Assessment, Ltd";
                case "SAT": return "Satloc";
                case "SBR": return "Sea-Bird electronics, Inc.";
                case "SCL": return "Sokkia Company, Ltd";
                case "SCO": return "Simoco Telecommunications Ltd";
                case "SCR": return "Signalcrafters, Inc.";
                case "SEA": return "SEA, Inc.";
                case "SEC": return "Sercel Electronics of Canada";
                case "SEP": return "Steel and Engine Products, Inc.";
                case "SER": return "Sercel France";
                case "SFN": return "Seafarer Navigation International";
                case "SGC": return "SGC, Inc.";
                case "SIG": return "Signet, Inc.";
                case "SIM": return "Simrad,Inc";
                case "SKA": return "Skantek Corporation";
                case "SKP": return "Skipper Electronics A/S";
                case "SLI": return "Starlink, Inc.";
                case "SME": return "Shakespeare Marine Electronics";
                case "SMF": return "Seattle Marine and Fishing Supply Co.";
                case "SMI": return "Sperry Marine, Inc.";
                case "SML": return "Simerl Instruments";
                case "SNP": return "Science Applications International Corp";
                case "SNV": return "Starnav Corporation";
                case "SNY": return "Sony Corporation – Mobile Electronics";
                case "SOM": return "Sound Marine Electronics, Inc.";
                case "SON": return "Sonardyne International Ltd";
                case "SOV": return "Sell Overseas America";
                case "SPL": return "Spelmar";
                case "SPT": return "Sound Powered Telephone";
                case "SRD": return "SRD Labs";
                case "SRF": return "Sirf Technology, Inc.";
                case "SRS": return "Scientific Radio Systems, Inc.";
                case "SRT": return "Standard Radio and Telefon AB";
                case "SSC": return "Swedish Space Corporation";
                case "SSE": return "Seven Star Electronics";
                case "SSI": return "Sea Scout Industries";
                case "SSN": return "SEPTENTRIO";
                case "STC": return "Standard Communications";
                case "STI": return "Sea-Temp Instrument Corporation";
                case "STL": return "Streamline Technology, Ltd";
                case "STM": return "Si-Tex Marine Electronics";
                case "STO": return "Stowe Marine Electronics";
                case "STT": return "Saab Transpondertech AB";
                case "SVY": return "Savoy Electronics";
                case "SWI": return "Swoffer Marine Instruments, Inc.";
                case "TBB": return "Thompson Brothers Boat Manufacturing Company";
                case "TCN": return "Trade Commission of Norway (THE)";
                case "TDL": return "Tideland Signal";
                case "TEL": return "Plessey Tellumat";
                case "THR": return "Thrane and Thrane A/A";
                case "TLS": return "Telesystems";
                case "TMT": return "Tamtech, Ltd.";
                case "TNL": return "Trimble Navigation";
                case "TOP": return "Topcon Positioning Systems, Inc.";
                case "TRC": return "Tracor, Inc.";
                case "TRS": return "Travroute Software";
                case "TSI": return "Techsonic Industries, Inc.";
                case "TTK": return "Talon Technology Corporation";
                case "TTS": return "Transtector Systems";
                case "TWC": return "Transworld Communications, Inc.";
                case "TXI": return "Texas Instruments, Inc.";
                case "UBX": return "U-BLOX AG";
                case "UEL": return "Ultra Electronics Ltd";
                case "UME": return "Umec";
                case "UNF": return "Uniforce Electronics Company";
                case "UNI": return "Uniden Corporation of America";
                case "UNP": return "Unipas, Inc.";
                case "VAN": return "Vanner, Inc.";
                case "VAR": return "Varian Eimac Associates";
                case "VCM": return "Videocom";
                case "VEX": return "Vexillar";
                case "VIS": return "Vessel Information Systems, Inc.";
                case "VMR": return "Vast Marketing Corporation";
                case "WAL": return "Walport USA";
                case "WBG": return "Westberg Manufacturing, Inc.";
                case "WBR": return "Wesbar Corporation";
                case "WEC": return "Westinghouse Electric Corporation";
                case "WHA": return "W-H Autopilots";
                case "WMM": return "Wait Manufacturing and Marine Sales Company";
                case "WMR": return "Wesmar Electronics";
                case "WNG": return "Winegard Company";
                case "WSE": return "Wilson Electronics Corporation";
                case "WST": return "West Electronics Ltd.";
                case "WTC": return "Watercom";
                case "YAS": return "Yaesu Electronics";
            }
            // Uses the same fallback as the other two lookups: the code followed by ' - Unknown'.
            return id + " - Unknown";
        }
    }
}
