/*
 * Decodes RP570 telegrams seen on a serial line, lists them in the main packet grid, keeps
 * per-block value tables and polls one RTU. TryBuffer finds where a fixed or variable frame ends,
 * AddPacket strips the framing, and ParsePacket reads the address and control byte, picks a
 * function code and calls Analyze for the payload text. Analyze hands indication and analog values
 * to SetBinary and SetAnalog, which keep one row per block in the blocks grid and append to that
 * block's DetailsForm history. DoTimer sends SCI or RB polls through SendReply, and the shared
 * step switches to RB once an Executed Response is parsed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using NineRays.Collections;
using NineRays.Windows.Forms.Data;

namespace SerialMon
{
    /// <summary>
    /// Protocol parser plugged into the ParserBase framework. Each instance holds its own sequence
    /// counter, menu items and dialog, while the polling step is static and shared by all
    /// instances.
    /// </summary>
    class ParserRP570 : ParserBase
    {
        /// <summary>
        /// Building a parser adds its menus and legend panel to the main form, so every new
        /// instance adds another set of them.
        /// </summary>
        public ParserRP570()
        {
            CreateMenues();
        }

        /// <summary>
        /// Protocol name; the same text labels both RP570 submenus built in CreateMenues.
        /// </summary>
        public override String Name
        {
            get
            {
                return "RP570";
            }
        }

        /// <summary>
        /// Short function-code labels for the FCode grid column. ParsePacket indexes this array
        /// with (int)fncode, so the entries must stay in the same order as the FCode values. A new
        /// function code needs an entry here at its enum position, or the lookup throws
        /// IndexOutOfRangeException or shows the wrong label.
        /// </summary>
        private static string[] FCodeShortNames = { 
          "?", "RA", "SPM", "FTAB", "IHC", "RX", "CBXC", "FCOM", "RSEQ",
          "RB", "IXC", "GOM", "TSI", "EXC", "TDC", "SCI", "CCR1", "CCR2",
          "EXRR", "EXR", "NXR", "TSTA", "TSTS", "TEV", "TEVS", "MCM", "CBR", "SYSM",
          "PRI", "ACK", "TDR", "NACK", "AVM P1", "AVM P2P3", "AVS P1", "AVS P2P3",
          "IDM P1", "IDM P2P3", "IDS P1", "IDS P2P3", "DVM P1", "DVM P2P3", "PCM P1",
          "PCM P2P3", "ERMI", "ERMA", "ERMD", "PMRI", "PMRV", "DVL P1", "DVL P2P3",
          "PCT P1", "PCT P2P3", "ERMIR", "ERMFD", "ERMC",
          "AVM CCR1", "AVM CCR2", "AVS CCR1", "AVS CCR2", "IDM CCR1", "IDM CCR2", "IDS CCR1", "IDS CCR2",
          "DVM CCR1", "DVM CCR2", "PCM CCR1", "PCM CCR2", "DVL CCR1", "DVL CCR2",
          "PCT CCR1", "PCT CCR2"};

      /// <summary>
      /// Shows the direction column and relabels the four custom grid columns for RP570.
      /// ParsePacket supplies rtu_str, fc_str, seq_str and mode_str in that same order.
      /// </summary>
      public override void SetColumns () {
          // The direction column shows the CC→RTU or RTU→CC text that ParsePacket builds.
          Global.frmMain.fgcProtocolDirection.Visible = true;

          Global.frmMain.fgcCustom1.Caption = "Address";
          Global.frmMain.fgcCustom1.TooltipText = "RTU address.";
          Global.frmMain.fgcCustom1.Visible = true;
          Global.frmMain.fgcCustom1.Width = 50;

          Global.frmMain.fgcCustom2.Caption = "FCode";
          Global.frmMain.fgcCustom2.TooltipText = "Function code.";
          Global.frmMain.fgcCustom2.Visible = true;
          Global.frmMain.fgcCustom2.Width = 76;

          Global.frmMain.fgcCustom3.Caption = "Seq";
          Global.frmMain.fgcCustom3.TooltipText = "Sequence no.";
          Global.frmMain.fgcCustom3.Visible = true;
          // Seq and M/D stay blank for responses, because ParsePacket fills them only for
          // commands.
          Global.frmMain.fgcCustom3.Width = 32;

          Global.frmMain.fgcCustom4.Caption = "M/D";
          Global.frmMain.fgcCustom4.TooltipText = "M=Monologue & D=Dialogue.";
          Global.frmMain.fgcCustom4.Visible = true;
          Global.frmMain.fgcCustom4.Width = 32;
      }

      /// <summary>
      /// Full function-code names in the same index order as FCodeShortNames, so one index gives
      /// both the short and the long name of a code.
      /// </summary>
      private static string[] FCodeNames = { 
        "?", "Request A", "Setpoint Message", "Function Table",
        "Inhibit Command", "Request X", "Check Back before Execute Command",
        "Function Command", "Reset Sequence Number", "Request B",
        "Immediate Execute Command", "General Output Message", "Time Sync Instruction",
        "Execute Command", "Transparent Data in Command direction", "Status Check Instruction",
        "Cycle Complete Response, priority level 1", "Cycle Complete Response, priority level 2",
        "Executed Response, RTU restarted", "Executed Response", "Not Executed Response",
        "Terminal Status Message", "Terminal Status Message, Satellites", "Terminal Event Message",
        "Terminal Event Message, Satellites", "Memory Contents Message", "Check Back Response",
        "System Message Telegram", "Polling Request Instruction", "Acknowledge",
        "Transparent Data in Response direction", "Negative Acknowledge",
        "Analog Value Message without Status (P1)", "Analog Value Message without Status (P2P3)",
        "Analog Value Message with Status (P1)", "Analog Value Message with Status (P2P3)",
        "Indication Message without Status (P1)", "Indication Message without Status (P2P3)",
        "Indication Message with Status (P1)", "Indication Message with Status (P2P3)",
        "Digital Value Message (P1)", "Digital Value Message (P2P3)", "Pulse Counter Message (P1)",
        "Pulse Counter Message (P2P3)", "Event Recording Message for Indications",
        "Event Recording Message for Analog Measured Value", "Event Recording Message for Digital Measured Value",
        "Post Mortem Review Message, initiating event", "Post Mortem Review Message, values",
        "Digital Value Long Message (P1)", "Digital Value Long Message (P2P3)", "Pulse Counter Telegram (P1)",
        "Pulse Counter Telegram (P2P3)", "Event Recording Message for Indications with Relative Time",
        "Event Recording Message Fault Distance", "Event Recording Message for Commands",
        "Analog Value Message without Status (CCR1)", "Analog Value Message without Status (CCR2)",
        "Analog Value Message with Status (CCR1)", "Analog Value Message with Status (CCR2)",
        "Indication Message without Status (CCR1)", "Indication Message without Status (CCR2)",
        "Indication Message with Status (CCR1)", "Indication Message with Status (CCR2)",
        "Digital Value Message (CCR1)", "Digital Value Message (CCR2)", "Pulse Counter Message (CCR1)",
        "Pulse Counter Message (CCR2)", "Digital Value Long Message (CCR1)", "Digital Value Long Message (CCR2)",
        "Pulse Counter Telegram (CCR1)", "Pulse Counter Telegram (CCR2)" };

      /// <summary>
      /// Sequence counter for outgoing fixed frames. SendReply puts its low two bits into bits 6
      /// and 7 of the control byte and then advances it. Being a byte, it wraps from 255 to 0, and
      /// since 256 is a multiple of 4 the two-bit sequence keeps cycling 0, 1, 2, 3 without a jump.
      /// </summary>
      byte seqno = 0;

      // Current step of the polling sequence
      private enum rp570_step { sci, rb };
      /// <summary>
      /// Static, so every parser instance shares one polling step for DoTimer. It starts at SCI.
      /// </summary>
      static rp570_step current_rp570_step = rp570_step.sci;

      /// <summary>
      /// Returns the byte count of a complete frame found at start, or 0 when no frame is
      /// recognized there. Any exception raised while reading the buffer is shown in a message box
      /// and also ends in 0.
      /// </summary>
      public override int TryBuffer (ref Buffer buffer, int start, int length) {
        // Fewer than 5 bytes cannot hold even the shortest (fixed) frame, so there is nothing to
        // check yet.
        if (length < 5)
          return 0;

        try {
          // Fixed frame: 0x10 start byte, address, control, checksum and a 22 (0x16) stop byte, 5
          // bytes in all. Only the first and last bytes are checked here; the checksum is checked
          // later in ParsePacket.
          if (buffer[start] == 16 && buffer[start + 4] == 22)
            return 5; // a hack September 2017

          // Variable frame header: 0x68, two equal length bytes, then 0x68 again. At least 8 bytes
          // must be present before the length byte is used, and if the two length bytes differ the
          // frame is not recognized.
          if (buffer[start] == 0x68 && length >= 8
            && buffer[start + 3] == 0x68 && buffer[start + 1] == buffer[start + 2]) {

            byte L = buffer[start + 1];

            // A variable frame is 0x68, L, L, 0x68, L bytes of data, a checksum and 0x16, so it is
            // L + 6 bytes long. For example, L = 3 gives a 9-byte frame with the 0x16 at offset 8.
            // The data starts with the address and control bytes, so L is at least 2.
            if (L >= 2 && length - start - L >= 6 && buffer[start + 5 + L] == 0x16) {
              // The count runs from the first 0x68 through the 0x16 stop byte, the span that
              // AddPacket later unpacks.
              return L + 6;
            }
          }
        }
        catch (Exception exc) {
          MessageBox.Show(exc.Message);
        }

        return 0;

      }

      /// <summary>
      /// Splits a framed telegram into the bytes that the checksum covers and the checksum itself,
      /// then passes both with the raw frame to ParsePacket. A frame starting with neither 0x10 nor
      /// 0x68 produces no grid row.
      /// </summary>
      public override void AddPacket (byte[] rawpacket, DateTime dt, string portname, string cabledir) {
        byte checksum;

        if (rawpacket[0] == 0x10) { // Fixed length packets
          // For a fixed frame the checksummed part is just address and control, bytes 1 and 2;
          // byte 3 is the checksum and byte 4 the stop byte, which is not kept.
          byte[] packet = new byte[2];
          packet[0] = rawpacket[1];
          packet[1] = rawpacket[2];
          checksum = rawpacket[3];
          ParsePacket (rawpacket, packet, checksum, dt, portname, cabledir);
        }

        if (rawpacket[0] == 0x68) { // Variable length packets
          // L counts the address, control and data bytes that follow the four header bytes. For L
          // = 3 the copy takes rawpacket[4] to rawpacket[6] and the checksum comes from
          // rawpacket[7].
          int L = rawpacket[1];
          byte[] packet = new byte[L];
          for (int i=0; i<L; i++) {
            packet[i] = rawpacket[4 + i];
          }
          checksum = rawpacket[4 + L];
          ParsePacket (rawpacket, packet, checksum, dt, portname, cabledir);
        }
      }

      /// <summary>
      /// Adds all bytes into a byte, so the sum wraps modulo 256: for bytes 0x05 and 0xFF the sum
      /// is 0x04. An empty array sums to 0, which matches only a 0 checksum.
      /// </summary>
      public bool CheckChecksum (byte[] txt, byte checksum) {
        byte sum = 0;

        for (int i=0; i < txt.Length; i++) {
          sum += txt[i];
        }
        return (sum == checksum);
      }

      /// <summary>
      /// Builds and sends a fixed frame to the RTU number set in the preferences form: 16 (0x10),
      /// address, control, checksum, 22 (0x16). The checksum is address plus control modulo 256,
      /// the same sum CheckChecksum makes over those two bytes on receive.
      /// </summary>
      public void SendReply (byte cmd) {
        byte[] reply = new byte[5];
        reply[0] = 16;
        reply[1] = (byte)Global.frmRP570_Prefs.nudRTU.Value;
        reply[2] = cmd;
        // Bits 6 and 7 carry the sequence number, which ParsePacket reads back with (packet[1] &
        // 0xc0) >> 6. Example: cmd 0x3f with seqno 1 gives 0x3f | 0x40 = 0x7f, and seqno becomes
        // 2. The OR can only set those two bits, so cmd is expected to leave them clear.
        reply[2] |= (byte)((seqno++ & 3) << 6);
        reply[3] = (byte)(reply[1] + reply[2]);
        reply[4] = 22;
        Serial.Send(reply);
      }

      /// <summary>
      /// Builds a variable frame around cmd. The layout is 0x68, length, length, 0x68, RTU address,
      /// the cmd bytes, a sum of the address and cmd bytes, then 22. The length counts the address
      /// and cmd bytes, as in every variable frame. That is cmd.Length + 7 bytes in total.
      /// </summary>
      public void SendReply (byte[] cmd) {
        // Seven framing bytes: the four header bytes, the address, the checksum and the stop byte.
        byte[] reply = new byte[cmd.Length + 7];
        reply[0] = 0x68;
        // For a 3-byte cmd the length byte is 4 and the whole frame is 10 bytes. The byte cast
        // wraps when cmd is 255 bytes or longer.
        reply[1] = (byte)(cmd.Length + 1);
        reply[2] = (byte)(cmd.Length + 1);
        reply[3] = 0x68;
        reply[4] = (byte)Global.frmRP570_Prefs.nudRTU.Value;
        // Starting the sum with the address makes the checksum cover the same bytes that AddPacket
        // hands to CheckChecksum on receive: the address plus everything after it up to the
        // checksum.
        byte chksum = reply[4];
        for (int i=0; i < cmd.Length; i++) {
          reply[5 + i] = cmd[i];
          chksum += cmd[i];
        }
        reply[5 + cmd.Length] = chksum;
        reply[6 + cmd.Length] = 22;
        Serial.Send(reply);
      }

      /// <summary>
      /// Decodes one telegram: the RTU address from packet[0]; direction, mode, sequence and
      /// function code from the control byte packet[1]; then the payload text from Analyze, before
      /// adding one row to the main grid. packet needs at least the address and control bytes;
      /// fixed frames always give two, and TryBuffer's L &gt;= 2 check covers variable frames.
      /// </summary>
      public void ParsePacket (byte[] rawpacket, byte[] packet, byte checksum, DateTime msg_timestamp, string portname, string cabledir) {

      FCode fncode = FCode.unknown;
      msgtype dir;
      msgmode mode = msgmode.unknown;

      int rtu = packet[0];
      int seq;
      string payload_str = "";

      // A bad checksum still produces a grid row; it only turns the row colour orange further
      // down.
      bool checksum_ok = CheckChecksum(packet, checksum);

      // Bit 0 of the control byte separates commands (1) from responses (0). For commands, bit 5
      // picks dialogue over monologue and bits 6 and 7 are the sequence number. Example: 0x7f is a
      // dialogue command with sequence 1 and low five bits 0x1f.
      if ((packet[1] & 1) == 1) {
        dir = msgtype.command;
        if (((packet[1] & 0x20) >> 5) == 1)
          mode = msgmode.dialogue;
        else
          mode = msgmode.monologue;
        seq = (packet[1] & 0xc0) >> 6; // FCV sequence ctrl
      }
      else {
        dir = msgtype.response;
        // No sequence bits are read for responses, so seq is 0 and the grid leaves it blank.
        seq = 0;
      }
      fncode = FCode.unknown;

      // Only the low five bits are matched, so the sequence and mode bits do not change the
      // function: 0x7f and 0x3f both give SCI. An odd value with no case label, such as 0x15,
      // leaves fncode as unknown.
      if (dir == msgtype.command)     // Command
        switch (packet[1] & 0x1f) {     // Function codes cmd dir

          case 0x02:
          case 0x04:
          case 0x06:
          case 0x08:
          case 0x0a:
          case 0x0c:
          case 0x0e:
          case 0x10:
          case 0x12:
          case 0x18:
          case 0x1a:
          case 0x1c:
          case 0x1e:
              break;
          case 0x01:
              fncode = FCode.ra;
              break;
          case 0x03:
              fncode = FCode.spm;
              break;
          case 0x05:
              fncode = FCode.ftab;
              break;
          case 0x07:
              fncode = FCode.ihc;
              break;
          case 0x09:
              fncode = FCode.rx;
              break;
          case 0x0b:
              fncode = FCode.cbxc;
              break;
          case 0x0d:
              fncode = FCode.fcom;
              break;
          case 0x0f:
              fncode = FCode.rseq;
              break;
          case 0x11:
              fncode = FCode.rb;
              break;
          case 0x13:
              fncode = FCode.ixc;
              break;
          case 0x17:
              fncode = FCode.gom;
              break;
          case 0x19:
              fncode = FCode.tsi;
              break;
          case 0x1b:
              fncode = FCode.exc;
              break;
          case 0x1d:
              fncode = FCode.tdc;
              break;
          case 0x1f:
              fncode = FCode.sci;
            
              break;
        }
      
      // Responses match the whole control byte, including bits 5 to 7. A byte with no case, such
      // as 0x54, leaves fncode as unknown, and Analyze reports it as not supported.
      if (dir == msgtype.response) // Response
          switch (packet[1]) {     // Function codes rsp
              case 0x00: fncode = FCode.ccr1; break;
              case 0x02: fncode = FCode.ccr2; break;
              case 0x04: fncode = FCode.exrr; break;
              case 0x06: fncode = FCode.exr; break;
              case 0x08: fncode = FCode.nxr; break;
              case 0x0a: fncode = FCode.tsta; break;
              case 0x0c: fncode = FCode.tsts; break;
              case 0x0e: fncode = FCode.tev; break;
              case 0x10: fncode = FCode.tevs; break;
              case 0x12: fncode = FCode.mcm; break;
              case 0x14: fncode = FCode.cbr; break;
              case 0x16: fncode = FCode.sysm; break;
              case 0x18: fncode = FCode.pri; break;
              case 0x1a: fncode = FCode.ack; break;
              case 0x1c: fncode = FCode.tdr; break;
              case 0x1e: fncode = FCode.nack; break;
              case 0x28: fncode = FCode.avm_p1; break;
              case 0x2a: fncode = FCode.avm_p2p3; break;
              case 0x2c: fncode = FCode.avs_p1; break;
              case 0x2e: fncode = FCode.avs_p2p3; break;
              case 0x30: fncode = FCode.idm_p1; break;
              case 0x32: fncode = FCode.idm_p2p3; break;
              case 0x34: fncode = FCode.ids_p1; break;
              case 0x36: fncode = FCode.ids_p2p3; break;
              case 0x38: fncode = FCode.dvm_p1; break;
              case 0x3a: fncode = FCode.dvm_p2p3; break;
              case 0x3c: fncode = FCode.pcm_p1; break;
              case 0x3e: fncode = FCode.pcm_p2p3; break;
              case 0x40: fncode = FCode.ermi; break;
              case 0x42: fncode = FCode.erma; break;
              case 0x44: fncode = FCode.ermd; break;
              case 0x46: fncode = FCode.pmri; break;
              case 0x48: fncode = FCode.pmrv; break;
              case 0x4a: fncode = FCode.dvl_p1; break;
              case 0x4c: fncode = FCode.dvl_p2p3; break;
              case 0x4e: fncode = FCode.pct_p1; break;
              case 0x50: fncode = FCode.pct_p2p3; break;
              case 0x52: fncode = FCode.ermir; break;
              case 0x56: fncode = FCode.ermfd; break;
              case 0x58: fncode = FCode.ermc; break;
              case 0x80: fncode = FCode.avm_ccr1; break;
              case 0x82: fncode = FCode.avm_ccr2; break;
              case 0x84: fncode = FCode.avs_ccr1; break;
              case 0x86: fncode = FCode.avs_ccr2; break;
              case 0x88: fncode = FCode.idm_ccr1; break;
              case 0x8a: fncode = FCode.idm_ccr2; break;
              case 0x8c: fncode = FCode.ids_ccr1; break;
              case 0x8e: fncode = FCode.ids_ccr2; break;
              case 0x90: fncode = FCode.dvm_ccr1; break;
              case 0x92: fncode = FCode.dvm_ccr2; break;
              case 0x94: fncode = FCode.pcm_ccr1; break;
              case 0x96: fncode = FCode.pcm_ccr2; break;
              case 0x98: fncode = FCode.dvl_ccr1; break;
              case 0x9a: fncode = FCode.dvl_ccr2; break;
              case 0x9c: fncode = FCode.pct_ccr1; break;
              case 0x9e: fncode = FCode.pct_ccr2; break;
          }
      
      // Besides returning the payload text, Analyze updates the blocks grid and DetailsForm
      // history for indication and analog messages, before the packet row is added below.
      payload_str = Analyze (fncode, packet, msg_timestamp);
      
      // Commands keep Color.Empty, responses are light grey, and a checksum failure overrides both
      // with orange. These colours match the CC→RTU, RTU→CC and checksum entries of the legend
      // panel built in CreateMenues.
      Color packetcolor = Color.Empty;
      string dir_str;
      if (dir == msgtype.response) { 
          dir_str = "RTU→CC";
          packetcolor = Color.LightGray;
      }
      else {
          dir_str = "CC→RTU";
      }

      if (checksum_ok==false)
          packetcolor = Color.Orange; 

      string rtu_str = rtu.ToString();
      string fc_str = FCodeShortNames[(int)fncode];
      string seq_str = "";
      string mode_str = "";
      // Sequence and M/D text stay empty for responses. Commands always have mode set to dialogue
      // or monologue above, so one of the two cases matches.
      if (dir == msgtype.command) {
        seq_str = seq.ToString ();
        switch (mode) {
          case msgmode.dialogue:
            mode_str = "D";
            break;
          case msgmode.monologue:
            mode_str = "M";
            break;
        }
      }
      // The shared packet counter in Global is incremented before use, so each row gets the next
      // number.
      Global.frmMain.AddPacketToGrid (
        Packet.BuildPacket (
            ++Global.packetcounter
          , msg_timestamp
          , cabledir
          , dir_str
          , rtu_str
          , fc_str
          , seq_str
          , mode_str
          , payload_str
          , rawpacket)
        , packetcolor);
      
      // Send RB telegram next after an executed response
      // Once an Executed Response has been seen, the timer polls with RB instead of SCI. Only this
      // switch changes the step, and only to rb.
      switch (fncode) {
        case FCode.exr:
          current_rp570_step = rp570_step.rb;
          break;
      }
      }
      /// <summary>
      /// Formats a Terminal Status message. The low nibble of data[2] picks which status word this
      /// is, and data[3] and data[4] are its high and low bytes. Example: ident 1, data[3] = 0x01,
      /// data[4] = 0x80 gives "Terminal Status: Ident=1 Flags=384 (RTUFaulty,RTUActive)". Low-byte
      /// flags are listed before high-byte flags. Analyze calls this only when data has at least 5
      /// bytes.
      /// </summary>
      private string Analyze_TSTA (ref byte[] data) {
        string result;
        
        // Only the low four bits are used, so ident ranges from 0 to 15. Values 7 to 15 reach the
        // default case and print empty parentheses.
        byte ident = (byte)(data[2] & 0x000f);
        byte sbyte1 = data[3]; // status byte 1
        byte sbyte2 = data[4]; // status byte 2

        result = "Terminal Status: ";

        result += "Ident=" + ident.ToString() + " ";
        // Flags is the decimal value of the two status bytes taken as one 16-bit word, high byte
        // first.
        result += "Flags=" + ((sbyte1 << 8) + sbyte2).ToString() + " (";

        switch (ident) {
          case 0:
            string val = "";

            if ((sbyte2 & 0x1) != 0)
              val += ",DialUpRequest";

            if ((sbyte2 & 0x2) != 0)
              val += ",AckAvailable";

            // Each flag name is appended with a leading comma, and dropping the first character
            // removes the comma before the first name. With no flags set the text ends in "()".
            if (val.Length > 0) val = val.Substring(1);
            result += val + ")";
            break;
          case 1:
            string val1 = "";

            if ((sbyte2 & 0x01) != 0)
              val1 += ",>=1IndFaulty";
            if ((sbyte2 & 0x02) != 0)
              val1 += ",>=1AnalogFaulty";
            if ((sbyte2 & 0x04) != 0)
              val1 += ",>=1DigitalFaulty";
            if ((sbyte2 & 0x08) != 0)
              val1 += ",>=1PulseCounterFaulty";
            if ((sbyte2 & 0x10) != 0)
              val1 += ",>=1ObjRegCmdFaulty";
            if ((sbyte2 & 0x20) != 0)
              val1 += ",>=1SetPointFaulty";
            if ((sbyte2 & 0x40) != 0)
              val1 += ",>=1GeneralOutputFaulty";
            if ((sbyte2 & 0x80) != 0)
              val1 += ",RTUFaulty";
            if ((sbyte1 & 0x01) != 0)
              val1 += ",RTUActive";
            if ((sbyte1 & 0x02) != 0)
              val1 += ",RTUSynchronized";
            if ((sbyte1 & 0x04) != 0)
              val1 += ",ExtClockInoperable";
            if ((sbyte1 & 0x08) != 0)
              val1 += ",LocalPrtOffline";
            if ((sbyte1 & 0x10) != 0)
              val1 += ",CmdOutputBlocked";
            if ((sbyte1 & 0x20) != 0)
              val1 += ",BackupBatterySupply";
            if ((sbyte1 & 0x40) != 0)
              val1 += ",BatteryLow";
            if ((sbyte1 & 0x80) != 0)
              val1 += ",LocalPrtOutOfService";

            if (val1.Length > 0) val1 = val1.Substring(1);
            result += val1 + ")";
            break;
          case 2:
            string val2 = "";

            if ((sbyte2 & 0x01) != 0)
              val2 += ",RWMBatteryBackupFaulty";
            if ((sbyte2 & 0x02) != 0)
              val2 += ",PlainTextsLoaded";
            if ((sbyte2 & 0x04) != 0)
              val2 += ",BackupMediumPlainTextsFaulty";
            if ((sbyte2 & 0x08) != 0)
              val2 += ",ConnectionMasterRTUFaulty";
            if ((sbyte2 & 0x10) != 0)
              val2 += ",MobileRadioConnection";
            if ((sbyte2 & 0x20) != 0)
              val2 += ",SatelliteOutOfService";
            if ((sbyte2 & 0x40) != 0)
              val2 += ",CommLostOtherCC";
            if ((sbyte2 & 0x80) != 0)
              val2 += ",SynchFromThisCC";
            if ((sbyte1 & 0x01) != 0)
              val2 += ",FTABLoadedFromThisCC";
            if ((sbyte1 & 0x02) != 0)
              val2 += ",CommLineB";
            if ((sbyte1 & 0x04) != 0)
              val2 += ",ManualSwitchingOnly";
            if ((sbyte1 & 0x08) != 0)
              val2 += ",ProcessVoltageFailed";
            if ((sbyte1 & 0x10) != 0)
              val2 += ",LocalWarning";
            if ((sbyte1 & 0x20) != 0)
              val2 += ",RTUIsWorkingInAppSpecMode";
            if ((sbyte1 & 0x40) != 0)
              val2 += ",LocalUserProgram1Active";
            if ((sbyte1 & 0x80) != 0)
              val2 += ",LocalUserProgram2Active";

            if (val2.Length > 0) val2 = val2.Substring(1);
            result += val2 + ")";
            break;
          case 3:
            string val3 = "";

            if ((sbyte2 & 0x01) != 0)
              val3 += ",SubordinateRTUInoperable";
            if ((sbyte2 & 0x02) != 0)
              val3 += ",SubordinateRTUOutOfService";
            if ((sbyte2 & 0x04) != 0)
              val3 += ",Host1Disconnected";
            if ((sbyte2 & 0x08) != 0)
              val3 += ",Host2Disconnected";
            if ((sbyte2 & 0x10) != 0)
              val3 += ",Host3Disconnected";

            if (val3.Length > 0) val3 = val3.Substring(1);
            result += val3 + ")";
            break;
          case 4:
            string val4 = "";

            if ((sbyte2 & 0x01) != 0)
              val4 += ",SubordinateRTULine1Inoperable";
            if ((sbyte2 & 0x02) != 0)
              val4 += ",SubordinateRTULine2Inoperable";
            if ((sbyte2 & 0x04) != 0)
              val4 += ",SubordinateRTULine3Inoperable";
            if ((sbyte2 & 0x08) != 0)
              val4 += ",SubordinateRTULine4Inoperable";
            if ((sbyte2 & 0x10) != 0)
              val4 += ",SubordinateRTULine5Inoperable";
            if ((sbyte2 & 0x20) != 0)
              val4 += ",SubordinateRTULine6Inoperable";
            if ((sbyte2 & 0x40) != 0)
              val4 += ",SubordinateRTULine7Inoperable";
            if ((sbyte2 & 0x80) != 0)
              val4 += ",SubordinateRTULine8Inoperable";
            if ((sbyte1 & 0x01) != 0)
              val4 += ",SubordinateRTULine9Inoperable";
            if ((sbyte1 & 0x02) != 0)
              val4 += ",SubordinateRTULine10Inoperable";
            if ((sbyte1 & 0x04) != 0)
              val4 += ",SubordinateRTULine11Inoperable";
            if ((sbyte1 & 0x08) != 0)
              val4 += ",SubordinateRTULine12Inoperable";
            if ((sbyte1 & 0x10) != 0)
              val4 += ",SubordinateRTULine13Inoperable";
            if ((sbyte1 & 0x20) != 0)
              val4 += ",SubordinateRTULine14Inoperable";
            if ((sbyte1 & 0x40) != 0)
              val4 += ",SubordinateRTULine15Inoperable";
            if ((sbyte1 & 0x80) != 0)
              val4 += ",SubordinateRTULine16Inoperable";

            if (val4.Length > 0) val4 = val4.Substring(1);
            result += val4 + ")";
            break;
          case 5:
            string val5 = "";

            if ((sbyte2 & 0x01) != 0)
              val5 += ",CmdSuperv1DisconnFaulty";
            if ((sbyte2 & 0x02) != 0)
              val5 += ",CmdSuperv2DisconnFaulty";
            if ((sbyte2 & 0x04) != 0)
              val5 += ",CmdSuperv3DisconnFaulty";
            if ((sbyte2 & 0x08) != 0)
              val5 += ",CmdSuperv4DisconnFaulty";
            if ((sbyte2 & 0x10) != 0)
              val5 += ",CmdSuperv5DisconnFaulty";
            if ((sbyte2 & 0x20) != 0)
              val5 += ",CmdSuperv6DisconnFaulty";
            if ((sbyte2 & 0x40) != 0)
              val5 += ",CmdSuperv7DisconnFaulty";
            if ((sbyte2 & 0x80) != 0)
              val5 += ",CmdSuperv8DisconnFaulty";
            if ((sbyte1 & 0x01) != 0)
              val5 += ",CmdSuperv9DisconnFaulty";
            if ((sbyte1 & 0x02) != 0)
              val5 += ",CmdSuperv10DisconnFaulty";
            if ((sbyte1 & 0x04) != 0)
              val5 += ",CmdSuperv11DisconnFaulty";
            if ((sbyte1 & 0x08) != 0)
              val5 += ",CmdSuperv12DisconnFaulty";
            if ((sbyte1 & 0x10) != 0)
              val5 += ",CmdSuperv13DisconnFaulty";
            if ((sbyte1 & 0x20) != 0)
              val5 += ",CmdSuperv14DisconnFaulty";
            if ((sbyte1 & 0x40) != 0)
              val5 += ",CmdSuperv15DisconnFaulty";
            if ((sbyte1 & 0x80) != 0)
              val5 += ",CmdSuperv16DisconnFaulty";

            if (val5.Length > 0) val5 = val5.Substring(1);
            result += val5 + ")";
            break;
          case 6:
            string val6 = "";

            if ((sbyte2 & 0x01) != 0)
              val6 += ",DisturbancesAvailable";

            if (val6.Length > 0) val6 = val6.Substring(1);
            result += val6 + ")";
            break;
          default:
            result += ")";
            break;
        }

        return result;
      }
        /// <summary>
        /// Builds the payload column text for a decoded telegram and records indication and analog
        /// values in the blocks grid. Codes with no decoder give "(Not supported yet)". Polls,
        /// reset, cycle-complete, executed and not-executed responses give an empty string.
        /// </summary>
        private string Analyze (FCode fc, byte[] data, DateTime timestamp) {
            string result = "";
            // data[0] is the RTU address and data[1] the control byte, so message contents start
            // at index 2.
            int indx = 2; // start of true data

            switch (fc) {
                case FCode.ra:
                case FCode.rseq:
                case FCode.rb:
                case FCode.sci:
                    break;
                case FCode.spm:
                case FCode.ftab:
                case FCode.ihc:
                case FCode.rx:
                case FCode.cbxc:
                case FCode.ixc:
                case FCode.gom:
                case FCode.tsi:
                case FCode.exc:
                case FCode.tdc:
                    result = "(Not supported yet)";
                    break;
                case FCode.fcom:
                    // data[2] holds the FCom number. A number with no case, including 0, gives
                    // only the "FCom n: " prefix, and a telegram without that byte gives an empty
                    // result.
                    if (data.Length > 2) {
                        result += "FCom " + data[2].ToString() + ": ";
                        byte f = data[2];
                        switch (f) {
                            case 1:
                                result += "Cold start.";
                                break;
                            case 2:
                                result += "Activate RTU.";
                                break;
                            case 3:
                                result += "End of period/intermediate reading of pulse counters.";
                                break;
                            case 4:
                                result += "Generate an event – message with PROM version identification.";
                                break;
                            case 5:
                                result += "Activate/deactivate";
                                break;
                            case 6:
                                result += "Start PMR freeze.";
                                break;
                            case 7:
                                result += "Spare.";
                                break;
                            case 8:
                                result += "New configuration";
                                break;
                            case 9:
                                result += "Freeze and send sysmess queue.";
                                break;
                            case 10:
                                result += "Generate MCM telegram.";
                                break;
                            case 11:
                                result += "Telephone hang up.";
                                break;
                            case 12:
                                result += "Spare.";
                                break;
                            case 13:
                                result += "Subordinate RTU in/out of service.";
                                break;
                            case 14:
                                result += "Status check on satellite.";
                                break;
                            case 15:
                                result += "Connect/disconnect ";
                                break;
                            case 16:
                                result += "Generate an event ";
                                break;
                            case 17:
                                result += "Repeat all pulse counter values from an end of period since midnight.";
                                break;
                            case 18:
                                result += "Deactivate RTU – Accept a complete set of FTABs.";
                                break;
                            case 19:
                                result += "Database version. ";
                                break;
                            case 20:
                                result += "Switch main line.";
                                break;
                            case 21:
                                result += "Enable/disable automatic switching.";
                                break;
                            case 22:
                                result += "Setting summer time and normal time.";
                                break;
                            case 23:
                                result += "Set Primary Mode";
                                break;
                        }
                    }
                    break;
                case FCode.idm_p1:
                case FCode.idm_p2p3:
                case FCode.idm_ccr1:
                case FCode.idm_ccr2:
                    {
                      // P2P3 variants are labelled "Pri 2. ".
                      switch (fc) {
                        case FCode.idm_ccr1: result += "CCR1. "; break;
                        case FCode.idm_ccr2: result += "CCR2. "; break;
                        case FCode.idm_p1: result += "Pri 1. "; break;
                        case FCode.idm_p2p3: result += "Pri 2. "; break;
                      }
                        // Each indication group is 3 bytes: the block number, then a 16-bit value,
                        // high byte first. Example: bytes 05 12 34 give "05=1234 " and
                        // SetBinary(5, 0x1234, ...). A trailing group shorter than 3 bytes is
                        // ignored.
                        while (indx + 3 <= data.Length) {
                            int block = data[indx];
                            long valu = (data[indx + 1] << 8) | data[indx + 2];
                            // Passing -1 tells SetBinary and AddBinaryLog that there is no status
                            // word.
                            SetBinary(block, valu, -1, timestamp, fc);
                            result += block.ToString("d2") + "=" + valu.ToString("X4") + " ";
                          indx += 3;
                        }
                    }
                    break;
                case FCode.ids_ccr1:
                case FCode.ids_ccr2:
                case FCode.ids_p1:
                case FCode.ids_p2p3:
                    {
                      switch (fc) {
                        case FCode.ids_ccr1: result += "CCR1. "; break;
                        case FCode.ids_ccr2: result += "CCR2. "; break;
                        case FCode.ids_p1: result += "Pri 1. "; break;
                        case FCode.ids_p2p3: result += "Pri 2. "; break;
                      }

                        // Indications with status use 5-byte groups: the block number, a 16-bit
                        // status word, then a 16-bit value, both high byte first. The status is
                        // printed in parentheses after the value; for example, bytes 07 00 01 00
                        // 0F give "07=000F (0001) ".
                        while (indx + 5 <= data.Length) {
                            int block = data[indx];
                            long status = ((long)data[indx + 1] << 8) | data[indx + 2];
                            long valu = ((long)data[indx + 3] << 8) | data[indx + 4];
                            SetBinary(block, valu, status, timestamp, fc);
                            result += block.ToString("d2") + "=" + valu.ToString("X4") + " (" + status.ToString ("X4") + ") ";
                            indx += 5;
                        }
                    }
                    break;
                case FCode.avs_p1:
                case FCode.avs_p2p3:
                case FCode.avs_ccr1:
                case FCode.avs_ccr2:
                    {
                        switch (fc) {
                            case FCode.avs_ccr1: result += "CCR1. "; break;
                            case FCode.avs_ccr2: result += "CCR2. "; break;
                            case FCode.avs_p1: result += "Pri 1. "; break;
                            case FCode.avs_p2p3: result += "Pri 2. "; break;
                        }
                        // Analog values with status use 4-byte groups: the block number, a byte
                        // whose low three bits are the status, then a 12-bit value in the next two
                        // bytes. Example: bytes 03 02 81 23 give status 2 ("High Alarm Zone" in
                        // the blocks grid) and value 0x123, printed as "03=0x123   291 (2) ".
                        while (indx + 4 <= data.Length) {
                            int block = data[indx];
                            long st = data[indx + 1] & 0x07;
                            long valu = ((long)data[indx + 2] << 8) | data[indx + 3];
                            // Masking drops the top four bits of the two value bytes, so the value
                            // lies between 0 and 0xFFF, the same 12-bit form that the AVM path
                            // produces.
                            valu = valu & 0x0FFF;
                            result += block.ToString("d2") + "=" + AnalogToString(valu) + " (" + st.ToString ("X1") + ") ";
                            SetAnalog (block, valu, st, timestamp, fc);
                            indx += 4;
                        }
                    }
                    break;
                case FCode.avm_p1:
                case FCode.avm_p2p3:
                case FCode.avm_ccr1:
                case FCode.avm_ccr2:
                    {
                      switch (fc) {
                        case FCode.avm_ccr1: result += "CCR1. "; break;
                        case FCode.avm_ccr2: result += "CCR2. "; break;
                        case FCode.avm_p1: result += "Pri 1. "; break;
                        case FCode.avm_p2p3: result += "Pri 2. "; break;
                      }
                        // Analog values without status are 12-bit numbers packed back to back. A
                        // group starts with a block number, then a byte whose high nibble is the
                        // value count and whose low nibble begins the first value. The values go
                        // to consecutive block numbers from that start.
                        while (indx + 3 <= data.Length) {
                            int block = data[indx++];

                            // The high nibble allows 0 to 15 values in this group.
                            int num_blocks = data[indx] >> 4;
                            bool bit = true;
                            for (int i = 0; i < num_blocks; i++) {
                                long valu;
                                // Both branches read data[indx] and data[indx + 1], so a group
                                // that would run past the end of data is cut short here.
                                if (indx + 1 >= data.Length)
                                    break;
                                // Odd-position values take the low nibble of the current byte and
                                // all of the next byte. Even-position values take all of the
                                // current byte and the high nibble of the next, leaving indx on
                                // that shared byte. C# evaluates the indx++ in one expression left
                                // to right. Example: after block 10, bytes 2A BC DE F0 give a
                                // count of 2, block 10 = 0xABC and block 11 = 0xDEF.
                                if (bit) {
                                    valu = ((data[indx++] & 0x0f) << 8) | data[indx++];
                                    bit = !bit;
                                } else {
                                    valu = (data[indx++] << 4) | ((data[indx] >> 4) & 0x0f);
                                    bit = !bit;
                                }
                                // Each value is printed and stored with no status, so SetAnalog
                                // leaves the block's Faulty cell as it was.
                                result += block.ToString("d2") + "=" + AnalogToString(valu) + " ";
                                SetAnalog (block, valu, -1, timestamp, fc);
                                block++;
                            }
                            // In the example above indx ends on F0, whose high nibble went to
                            // block 11, so it is stepped over and the next group starts after it.
                            // With a count of 0 this steps over the count byte itself. After an
                            // odd count, indx already points at the next block number.
                            if (bit)
                                indx++; // Read an extra byte if first bit was read
                        }
                    }
                    break;
                case FCode.dvm_p1:
                case FCode.dvm_p2p3:
                case FCode.dvm_ccr1:
                case FCode.dvm_ccr2:
                    result = "(Not supported yet)";
                    break;
                case FCode.pcm_p1:
                case FCode.pcm_p2p3:
                case FCode.pcm_ccr1:
                case FCode.pcm_ccr2:
                    result = "(Not supported yet)";
                    break;
                case FCode.dvl_p1:
                case FCode.dvl_p2p3:
                case FCode.dvl_ccr1:
                case FCode.dvl_ccr2:
                    result = "(Not supported yet)";
                    break;
                case FCode.pct_p1:
                case FCode.pct_p2p3:
                case FCode.pct_ccr1:
                case FCode.pct_ccr2:
                    result = "(Not supported yet)";
                    break;
                case FCode.erma:
                case FCode.ermd:
                case FCode.pmri:
                case FCode.pmrv:
                case FCode.ermir:
                case FCode.ermfd:
                case FCode.ermc:
                    result = "(Not supported yet)";
                    break;
                case FCode.unknown:
                    result = "(Not supported yet)";
                    break;
                case FCode.nxr:
                    break;
                case FCode.tsta:
                    // Analyze_TSTA reads up to data[4], so a shorter telegram leaves the text
                    // empty.
                    if (data.Length >= 5)
                        result = Analyze_TSTA (ref data);
                    break;
                case FCode.tsts:
                    result = "(Not supported yet)";
                    break;
                case FCode.tevs:
                    result = "(Not supported yet)";
                    break;
                case FCode.mcm:
                case FCode.cbr:
                case FCode.sysm:
                case FCode.pri:
                case FCode.ack:
                case FCode.tdr:
                case FCode.nack:
                    result = "(Not supported yet)";
                    break;
                case FCode.ccr1:
                case FCode.ccr2:
                case FCode.exrr:
                case FCode.exr:
                    break;
                case FCode.tev:
                    // data[2] is the terminal event code; a code with no case, or a telegram
                    // without that byte, leaves the text empty.
                    if (data.Length > 2)
                    switch (data[2]) {
                        case 0x01:
                            result += "RTU restarted.";
                            break;
                        case 0x02:
                            result += "SER message Time for first lost event.";
                            break;
                        case 0x03:
                            result += "PMR freeze failed.";
                            break;
                        case 0x04:
                            result += "Queue for terminal events is full.";
                            break;
                        case 0x05:
                            result += "Insufficient space in database.";
                            break;
                        case 0x06:
                            result += "PROM version identification.";
                            break;
                        case 0x07:
                            result += "Status of central ADC.";
                            break;
                        case 0x08:
                            result += "SER active again (after overflow).";
                            break;
                        case 0x09:
                            result += "Indication blocked due to oscillation or deblocked after oscillation stopped.";
                            break;
                        case 0x0a:
                            result += "Local block/deblock.";
                            break;
                        case 0x0b:
                            result += "Insufficient memory for PMR.";
                            break;
                        case 0x0c:
                            result += "Mobile radio connection failed.";
                            break;
                        case 0x0d:
                            result += "Command failed.";
                            break;
                        case 0x0e:
                            result += "Topology build up-failed. Satellite function will not start.";
                            break;
                        case 0x0f:
                            result += "FTAB loading failed.";
                            break;
                        case 0x10:
                            result += "Line statistics.";
                            break;
                        case 0x11:
                            result += "Communication equipment faulty.";
                            break;
                        case 0x12:
                            result += "Communication inoperable.";
                            break;
                        case 0x13:
                            result += "Spare.";
                            break;
                        case 0x14:
                            result += "At least one intermediate pulse counter value is discarded due to communication break.";
                            break;
                        case 0x15:
                            result += "At least one intermediate pulse counter value is lost due to full queue.";
                            break;
                        case 0x16:
                            result += "At least one end of period pulse counter value is lost due to full queue.";
                            break;
                        case 0x17:
                            result += "RTU restarted, conditional down line loading (FTAB or FE-dump).";
                            break;
                        case 0x18:
                            result += "RTU operable, conditional down line loading (FTAB or FE-dump).";
                            break;
                        case 0x19:
                            result += "Communication with subordinate RTU is faulty in database.";
                            break;
                        case 0x1a:
                            result += "Sub-RTU queue overflow.";
                            break;
                        case 0x1b:
                            result += "Sub-RTU queue in normal operation again.";
                            break;
                        case 0x1c:
                            result += "Command initiated by external host.";
                            break;
                        case 0x1d:
                            result += "State of hosts (answer on FCOM#23).";
                            break;
                    }
                    break;
            }

            return result;
        }

        /// <summary>
        /// Sends one poll per timer tick as a fixed frame: 0x3f while the step is SCI, and 0x31
        /// once it is RB. In ParsePacket's decoding both have bits 0 and 5 set, so they read back
        /// as dialogue commands, and their low five bits, 0x1f and 0x11, map to SCI and RB.
        /// </summary>
        public override void DoTimer ()
        {
            switch (current_rp570_step)
            {
                case rp570_step.sci:
                    SendReply(0x3f);
                    break;
                case rp570_step.rb:
                    SendReply(0x31);
                    break;
            }
        }

        // Binary value parser
        public void SetBinary(int blockno, long valu, long status, DateTime datetime, FCode fcode) {
            // Rows are keyed by "B" plus a four-digit block number; block 5 becomes "B0005". This
            // keeps indication rows apart from the "A" analog rows in the same grid.
            bool exists = false;
            string blocknostr = "B" + blockno.ToString("d4");

            // First try existing blocks
            foreach (Node node in Global.frmRP570_Blocks.flgBlocks.Rows.Items) {
                // Every row is checked, with no break on a match as SetAnalog has, so every row
                // holding this key is updated and logged.
                object[] cells = (object[])((NodeBase)node).Value;

                if ((string)cells[Global.frmRP570_Blocks.columnBlocksBlockNo] == blocknostr) {

                    // A status of -1 means the telegram carried no status word; the Faulty cell
                    // then keeps its earlier value.
                    if (status != -1) {
                      cells[Global.frmRP570_Blocks.columnBlocksFaulty] = ToBin (status, 16);
                    }

                    cells[Global.frmRP570_Blocks.columnBlocksValue] = ToBin (valu, 16);
                    // The count cell holds a boxed int, which the new-row path below starts at 1.
                    cells[Global.frmRP570_Blocks.columnBlocksCount] = (int)cells[Global.frmRP570_Blocks.columnBlocksCount] + 1;

                    // A history row is added on every reception, even when value and status are
                    // unchanged.
                    AddBinaryLog(node, blockno, valu, status, datetime, fcode);

                    exists = true;
                }
            }

            if (!exists) {
                string type = "Binary";
                // Without a status word the Faulty cell shows sixteen dashes, the same width as a
                // 16-digit ToBin string.
                string faulty = "----------------";
                if (status != -1) {
                  faulty = ToBin(status, 16);
                }
                string value = ToBin (valu, 16);
                // Each block gets its own DetailsForm, kept in the row's last cell so the log
                // methods can reach it. It is marked as an indication block whether the data came
                // from IDM or IDS.
                DetailsForm df = new DetailsForm();
                df.blockno = blockno;
                df.blocktype = datatype.idm;
                df.Text = "Block details: " + blocknostr;
                df.Populate();
                // The cell order must match the column indexes of frmRP570_Blocks: block number,
                // type, count, faulty, value, then the DetailsForm that AddBinaryLog and
                // AddAnalogLog read through columnBlocksMax.
                Node node = new Node((object)new object[] { blocknostr, type, 1, faulty, value, df });
                Global.frmRP570_Blocks.flgBlocks.Rows.Items.Add(node);

                AddBinaryLog(node, blockno, valu, status, datetime, fcode);
            }
        }

        /// <summary>
        /// Formats a 12-bit reading as "0x", three hex digits of the low 12 bits, then the signed
        /// value from AnalogToLong right-aligned in six characters. Example: 0x123 gives "0x123
        /// 291" and 0xFFF gives "0xFFF -2048".
        /// </summary>
        private string AnalogToString (long valu) {
          string str = "0x" + (valu & 4095).ToString ("X3");
          string neg = "";
          long longval = AnalogToLong (valu);
          if (valu < 0)
            neg = " ";
          // Seven leading spaces make the string at least seven characters long, so taking the
          // last six is always valid. A signed 12-bit result needs at most five characters, so
          // none of its digits are cut.
          string longstr = "       " + neg + longval.ToString ("d");
          str += longstr.Substring (longstr.Length - 6);
          return str;
        }

        /// <summary>
        /// Treats bit 11 as a sign. With it clear, the value is returned unchanged (0 to 2047).
        /// With it set, the sign bit is removed, one is added and the result is negated: 0x800
        /// gives -1, 0x801 gives -2 and 0xFFF gives -2048.
        /// </summary>
        private long AnalogToLong (long valu) {
          if ((valu & 0x800) == 0x800) {
            valu = valu ^ 0x800;
            valu++;
            valu = -valu;
          }
          return valu;
        }

        /// <summary>
        /// Appends one history row (time, function code, status text, formatted value) to the
        /// block's DetailsForm and passes the signed value from AnalogToLong to UpdateAVM. A status
        /// of -1 leaves the status text empty.
        /// </summary>
        private void AddAnalogLog (Node node, int blockno, long valu, long status, DateTime datetime, FCode fcode) {
          object[] cells = (object[])((NodeBase)node).Value;

          string statusstr = "";
          if (status != -1) {
            statusstr = StatusToString (status);
          }
          string valustr = AnalogToString (valu);

          Node datanode = new Node((object)new object[] { datetime, fcode, statusstr, valustr });
          ((DetailsForm)cells[Global.frmRP570_Blocks.columnBlocksMax]).UpdateAVM (datetime, AnalogToLong (valu), status);
          ((DetailsForm)cells[Global.frmRP570_Blocks.columnBlocksMax]).fgrHistory.Rows.Items.Add(datanode);
        }

        /// <summary>
        /// Does the same row lookup as SetBinary but keyed by "A" plus four digits. Status is shown
        /// as text from StatusToString and values through AnalogToString, and the search stops at
        /// the first matching row.
        /// </summary>
        public void SetAnalog(int blockno, long valu, long status, DateTime datetime, FCode fcode) {
            bool exists = false;
            string blocknostr = "A" + blockno.ToString("d4");

            // First try existing blocks
            foreach (Node node in Global.frmRP570_Blocks.flgBlocks.Rows.Items) {
                object[] cells = (object[])((NodeBase)node).Value;

                if ((string)cells[Global.frmRP570_Blocks.columnBlocksBlockNo] == blocknostr) {

                   // Only AVS telegrams pass a status; AVM values come with -1 and leave the
                   // Faulty cell unchanged.
                   if (status != -1) {
                      cells[Global.frmRP570_Blocks.columnBlocksFaulty] = StatusToString(status);
                   }

                    // The value cell holds formatted text such as "0x123   291", not a number.
                    cells[Global.frmRP570_Blocks.columnBlocksValue] = AnalogToString(valu);
                    cells[Global.frmRP570_Blocks.columnBlocksCount] = (int)cells[Global.frmRP570_Blocks.columnBlocksCount] + 1;

                    AddAnalogLog(node, blockno, valu, status, datetime, fcode);

                    exists = true;
                    break;

                }
            }

            if (!exists) {
                string type = "Analog";
                // A new analog row starts with an empty Faulty cell when no status came with the
                // first value.
                string faulty = "";
                if (status != -1) {
                    faulty = StatusToString(status);
                }
                string value = AnalogToString(valu);
                // The form is marked datatype.avm for every analog row, whether the value came
                // from an AVM or an AVS telegram.
                DetailsForm df = new DetailsForm();
                df.blockno = blockno;
                df.blocktype = datatype.avm;
                df.Text = "Details: " + blocknostr;
                df.Populate();
                Node node = new Node((object)new object[] { blocknostr, type, 1, faulty, value, df });
                Global.frmRP570_Blocks.flgBlocks.Rows.Items.Add(node);

                AddAnalogLog(node, blockno, valu, status, datetime, fcode);
            }
        }

      /// <summary>
      /// Returns the rightmost bits binary digits of num, zero-padded on the left; ToBin(5, 16)
      /// gives "0000000000000101". The 32-zero pad covers any bits up to 32. A wider number keeps
      /// only its low digits, so 0x12345 with 16 bits gives the digits of 0x2345.
      /// </summary>
      private string ToBin (long num, int bits) {
        string l = "00000000000000000000000000000000" + Convert.ToString(num, 2);
        l = l.Substring (l.Length - bits);
        return l;
      }

      /// <summary>
      /// Maps the 3-bit analog status to text: 5 and 6 give "?", and anything outside 0 to 7 gives
      /// "???". AVS parsing masks the status with 0x07, so statuses from Analyze stay in that
      /// range.
      /// </summary>
      private static string StatusToString (long status) {
        switch (status) {
          case (0x00):
            return "Normal";
          case (0x01):
            return "Low Alarm Zone";
          case (0x02):
            return "High Alarm Zone";
          case (0x03):
            return "Low Warning Zone";
          case (0x04):
            return "High Warning Zone";
          case (0x06):
          case (0x05):
            return "?";
          case (0x07):
            return "Faulty";
        }
        return "???";
      }

      // Log is a grid of time and value
      private void AddBinaryLog(Node node, int blockno, long valu, long status, DateTime datetime, FCode fcode) {
        object[] cells = (object[])((NodeBase)node).Value;

        string faultystr = "----------------";
        if (status != -1) {
          faultystr = ToBin(status, 16);
        }
        string valustr = ToBin(valu, 16);

        Node datanode = new Node((object)new object[] { datetime, fcode, faultystr, valustr });
        ((DetailsForm)cells[Global.frmRP570_Blocks.columnBlocksMax]).UpdateIDM(datetime, valu, status);
        ((DetailsForm)cells[Global.frmRP570_Blocks.columnBlocksMax]).fgrHistory.Rows.Items.Add(datanode);
      }

      /// <summary>
      /// Menu items and dialog are created once per instance in CreateMenues and kept so the click
      /// handlers can read and change their state.
      /// </summary>
      private ToolStripMenuItem mnuFileRP570;
      private ToolStripMenuItem mnuFileRP570OpenCSV;
      private ToolStripMenuItem mnuViewRP570;
      private ToolStripMenuItem mnuViewRP570Blocks;
      private ToolStripMenuItem mnuViewRP570Events;
      private ToolStripMenuItem mnuViewRP570Prefs;
      private OpenFileDialog ofdRP570NameFile;

      /// <summary>
      /// Adds an RP570 submenu under File with the CSV toggle and an RP570 submenu under View for
      /// the blocks, events and preference windows. It also creates the open-file dialog and puts a
      /// colour legend panel on the main form.
      /// </summary>
      private void CreateMenues() {

          //
          // File
          //

          mnuFileRP570 = new ToolStripMenuItem();
          mnuFileRP570OpenCSV = new ToolStripMenuItem();

          // The File submenu is inserted at index 8, so the main File menu must already hold at
          // least eight items or Insert throws.
          Global.frmMain.mnuFile.DropDownItems.Insert(8, mnuFileRP570);
          this.mnuFileRP570.DropDownItems.AddRange(new ToolStripItem[] { mnuFileRP570OpenCSV });
          this.mnuFileRP570.Name = "mnuFileRP570";
          this.mnuFileRP570.Size = new System.Drawing.Size(169, 22);
          this.mnuFileRP570.Text = "RP570";
          // 
          // mnuFileRP570OpenCSV
          // 
          this.mnuFileRP570OpenCSV.Name = "mnuFileRP570OpenCSV";
          this.mnuFileRP570OpenCSV.Size = new System.Drawing.Size(168, 22);
          this.mnuFileRP570OpenCSV.Text = "Open CSV name file";
          this.mnuFileRP570OpenCSV.Click += new System.EventHandler(this.mnuFileRP570OpenCSV_Click);

          mnuViewRP570 = new ToolStripMenuItem();
          mnuViewRP570Blocks = new ToolStripMenuItem();
          mnuViewRP570Events = new ToolStripMenuItem();
          mnuViewRP570Prefs = new ToolStripMenuItem();

          // Global.MenuPos is advanced after the insert, so a View submenu added later at that
          // position lands after this one.
          Global.frmMain.mnuView.DropDownItems.Insert(Global.MenuPos++, mnuViewRP570);
          this.mnuViewRP570.DropDownItems.AddRange(new ToolStripItem[] { mnuViewRP570Blocks, mnuViewRP570Events, mnuViewRP570Prefs });
          this.mnuViewRP570.Name = "mnuViewRP570";
          this.mnuViewRP570.Size = new System.Drawing.Size(132, 22);
          this.mnuViewRP570.Text = "RP570";
          // 
          // mnuViewRP570Blocks
          // 
          this.mnuViewRP570Blocks.Name = "mnuViewRP570Blocks";
          this.mnuViewRP570Blocks.Size = new System.Drawing.Size(107, 22);
          this.mnuViewRP570Blocks.Text = "Blocks";
          this.mnuViewRP570Blocks.Click += new System.EventHandler(this.mnuViewRP570Blocks_Click);
          // 
          // mnuViewRP570Events
          // 
          this.mnuViewRP570Events.Name = "mnuViewRP570Events";
          this.mnuViewRP570Events.Size = new System.Drawing.Size(107, 22);
          this.mnuViewRP570Events.Text = "Events";
          this.mnuViewRP570Events.Click += new System.EventHandler(this.mnuViewRP570Events_Click);
          // 
          // mnuViewRP570Prefs
          // 
          this.mnuViewRP570Prefs.Name = "mnuViewRP570Prefs";
          this.mnuViewRP570Prefs.Size = new System.Drawing.Size(107, 22);
          this.mnuViewRP570Prefs.Text = "Prefs";
          this.mnuViewRP570Prefs.Click += new System.EventHandler(this.mnuViewRP570Prefs_Click);

          // Open File dialog for RP570 name file
          ofdRP570NameFile = new OpenFileDialog();
          // With DefaultExt set, a file name typed without an extension gets .csv.
          ofdRP570NameFile.DefaultExt = "csv";
          ofdRP570NameFile.Filter = "Comma Separated Values file (*.csv)|*.csv|All files (*.*)|*.*";
          ofdRP570NameFile.Title = "Select CSV file to open";

          // The legend colours repeat the row colours that ParsePacket picks for the two
          // directions and for checksum errors.
          pnlLegend = CreateLegendPanel(
              new PanelItem(Color.White, "CC→RTU"),
              new PanelItem(Color.LightGray, "RTU→CC"),
              new PanelItem(Color.Orange, "Checksum error"),
              new PanelItem(Color.Red, "Garbage"),
              new PanelItem(Color.Yellow, "Comment"));
          Global.frmMain.Controls.Add(pnlLegend);

      }

      /// <summary>
      /// The menu item toggles. When checked, the chosen CSV reader is kept in Global.csvfile;
      /// unchecking closes it and sets it to null.
      /// </summary>
      private void mnuFileRP570OpenCSV_Click(object sender, EventArgs e) {

          // The item only becomes checked in the other branch, after Global.csvfile is set, so
          // here the reader is there to close.
          if (mnuFileRP570OpenCSV.Checked) {
            mnuFileRP570OpenCSV.Checked = false;
            Global.csvfile.Close();
            Global.csvfile = null;
          }
          else {
            // Cancelling the dialog leaves the item unchecked and Global.csvfile unchanged.
            if (ofdRP570NameFile.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
              // OpenFile opens the chosen file read-only. The reader takes that stream, so closing
              // the reader also releases the file.
              Global.csvfile = new System.IO.StreamReader(ofdRP570NameFile.OpenFile());
              mnuFileRP570OpenCSV.Checked = true;
            }
          }

      }

      /// <summary>
      /// Show followed by BringToFront brings the shared blocks window forward even when it is
      /// already open.
      /// </summary>
      private void mnuViewRP570Blocks_Click(object sender, EventArgs e) {
        Global.frmRP570_Blocks.Show();
        Global.frmRP570_Blocks.BringToFront();
      }

      /// <summary>
      /// Opens the shared events window and brings it to the front.
      /// </summary>
      private void mnuViewRP570Events_Click(object sender, EventArgs e) {
        Global.frmEvents.Show();
        Global.frmEvents.BringToFront();
     }

      /// <summary>
      /// Opens the preferences form, whose nudRTU value gives the address used by both SendReply
      /// overloads.
      /// </summary>
      private void mnuViewRP570Prefs_Click (object sender, EventArgs e) {
        Global.frmRP570_Prefs.Show();
        Global.frmRP570_Prefs.BringToFront();
      }
    }
}
