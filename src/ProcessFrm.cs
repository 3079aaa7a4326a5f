/*
 * A small borderless form that receives WM_COPYDATA messages from another process and turns each
 * one into a Revit operation. DefWndProc checks that a Revit application is connected and that the
 * payload is large enough, then copies it into DCOperateData. The operation code either opens a
 * file at once through m_RvtOpt, or stores paths and IDs on the shared BIMRibbon.thisApp object
 * and raises mExEvent, which Revit runs later in its API context. All other messages go to the
 * base handler.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Autodesk.Revit.UI.Events;
using Autodesk.Revit.UI;

namespace ComponentBIM.Palette
{
    public class ProcessFrm : Form 
    {
        /// <summary>
        /// Win32 message number for WM_COPYDATA, where lParam points to a COPYDATASTRUCT.
        /// </summary>
        const int WM_COPYDATA = 0x004A;
        public ComponentBIM.Tools.RvtWorkOperate m_RvtOpt;
        public Autodesk.Revit.UI.ExternalEvent mExEvent;
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button btRese;

        public ProcessFrm()
		{
           InitializeComponent();

           m_RvtOpt = new ComponentBIM.Tools.RvtWorkOperate();
           // The event is created once here, so DefWndProc can raise it from the message loop as
           // often as it needs.
           this.mExEvent = Autodesk.Revit.UI.ExternalEvent.Create(new ExternalDoEvent());     
        }

        /// <summary>
        /// Int64 is used for dwData and lpData to match the 64-bit layout. Default sequential
        /// layout pads after the 4-byte cbData, so lpData sits at offset 16, as the sender expects.
        /// </summary>
        public struct COPYDATASTRUCT
        {
            public Int64 dwData;
            public int cbData;
            public Int64 lpData;
        }

        /// <summary>
        /// The field order and the fixed array sizes must match the sender's structure. The fixed
        /// sizes keep Marshal.SizeOf constant, which the size check in DefWndProc relies on.
        /// </summary>
        public struct  DCOperateData
        {
            public int nCenterType;
            public int nOptType;
            public int nID;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2048)]
            public char[] sPathName;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
            public char[] sPrjCode;
            public int nFileID;
            public int nPrjID;
            public int nDirID;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
            public char[] sDesignerID;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2048)]
            public char[] sRemoteFile;
        }
        protected override void DefWndProc(ref Message m)
        {
            switch (m.Msg)
            {
                case WM_COPYDATA:
                    // With no connected Revit application, the message is answered with a prompt
                    // and is not passed to the base handler.
                    if (BIMRibbon.mRevitApplication == null)
                    {
                        Autodesk.Revit.UI.TaskDialog.Show(ComponentBIM.Constants.m_sApplicationName, "请首先点击“设计平台\\连接设计平台”！");
                        break;
                    }

                    // Get the COPYDATASTRUCT struct from lParam.
                    COPYDATASTRUCT copyData = (COPYDATASTRUCT)m.GetLParam(typeof(COPYDATASTRUCT));

                    // Rejects a null pointer or a buffer shorter than DCOperateData, so
                    // PtrToStructure never reads past what the sender supplied.
                    if (copyData.lpData == 0 || copyData.cbData < System.Runtime.InteropServices.Marshal.SizeOf(typeof(DCOperateData)))
                    {
                        break;
                    }

                    // The sender's buffer is only valid while this message is being handled, so
                    // its contents are copied into a managed struct at once.
                    DCOperateData mc=(DCOperateData)System.Runtime.InteropServices.Marshal.PtrToStructure((IntPtr)copyData.lpData,typeof(DCOperateData));

                    int nOptType = mc.nOptType;
                    string sFileName = ComponentBIM.Utils.RevitFunction.Chars2string(mc.sPathName);

                    // Operation codes not listed below are accepted and ignored.
                    switch (nOptType)
                    {
                        case 1:
                            {
                                m_RvtOpt.OpenFile(sFileName, mc.nFileID, mc.nPrjID, mc.nDirID, ComponentBIM.Utils.RevitFunction.Chars2string(mc.sDesignerID), 
                                    ComponentBIM.Utils.RevitFunction.Chars2string(mc.sRemoteFile));
                            }
                            break;
                        case 6://模型同步打包
                            {
                                // Cases 6 and 5 differ only in this stored type. In both, nID is
                                // stored as the file version.
                                BIMRibbon.thisApp.mmActionOptType = 6;
                                BIMRibbon.thisApp.msRevtFile1 = ComponentBIM.Utils.RevitFunction.Chars2string(mc.sPathName);
                                BIMRibbon.thisApp.mnFileId = mc.nFileID;
                                BIMRibbon.thisApp.mnFileVer = mc.nID;
                                mExEvent.Raise();
                            }
                            break;
                        case 5://项目同步打包
                            {
                                BIMRibbon.thisApp.mmActionOptType = 5;
                                BIMRibbon.thisApp.msRevtFile1 = ComponentBIM.Utils.RevitFunction.Chars2string(mc.sPathName);
                                BIMRibbon.thisApp.mnFileId = mc.nFileID;
                                BIMRibbon.thisApp.mnFileVer = mc.nID;
                                mExEvent.Raise();
                            }
                            break;
                        case 25://下发制作
                            m_RvtOpt.OpenFile(sFileName, mc.nFileID, mc.nPrjID, mc.nDirID, ComponentBIM.Utils.RevitFunction.Chars2string(mc.sDesignerID),
                                    ComponentBIM.Utils.RevitFunction.Chars2string(mc.sRemoteFile));

                            break;
                        case 41://组件检查
                            MessageBox.Show("正在研发中！");
                            break;
                        // This case sets both file paths but leaves mmActionOptType at whatever
                        // value it last had.
                        case 13://查重比对
                            BIMRibbon.thisApp.msRevtFile1 = ComponentBIM.Utils.RevitFunction.Chars2string(mc.sPathName);
                            BIMRibbon.thisApp.msRevtFile2 = ComponentBIM.Utils.RevitFunction.Chars2string(mc.sRemoteFile);
                            mExEvent.Raise();
                            break;
                    }

                    break;
                default:
                    // Every message other than WM_COPYDATA keeps the normal form handling.
                    base.DefWndProc(ref m);
                    break;
            }

        }

        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed here. The base class handles the rest.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the fixed 113×50 form with a single button and no border, and hides it from the
        /// taskbar.
        /// </summary>
        private void InitializeComponent()
        {
            this.btRese = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // btRese
            // 
            this.btRese.Location = new System.Drawing.Point(24, 12);
            this.btRese.Name = "btRese";
            this.btRese.Size = new System.Drawing.Size(75, 23);
            this.btRese.TabIndex = 0;
            this.btRese.Text = "激活事件";
            this.btRese.UseVisualStyleBackColor = true;
            // 
            // ProcessFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(113, 50);
            this.Controls.Add(this.btRese);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Margin = new System.Windows.Forms.Padding(2);
            this.Name = "ProcessFrm";
            this.ShowInTaskbar = false;
            this.Text = "(DESIGNPLATBIM)";
            this.ResumeLayout(false);
        }
    }
}
