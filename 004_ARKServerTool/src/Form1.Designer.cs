namespace ARK_Server_Tool
{
    partial class Form1
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            this.label1 = new System.Windows.Forms.Label();
            this.ShowPlayerMarker = new System.Windows.Forms.CheckBox();
            this.Hardcore = new System.Windows.Forms.CheckBox();
            this.VoiceChat = new System.Windows.Forms.CheckBox();
            this.NearVoice = new System.Windows.Forms.CheckBox();
            this.Download = new System.Windows.Forms.CheckBox();
            this.PlayerLeft = new System.Windows.Forms.CheckBox();
            this.PlayerJoin = new System.Windows.Forms.CheckBox();
            this.PVE = new System.Windows.Forms.CheckBox();
            this.crosshair = new System.Windows.Forms.CheckBox();
            this.NoHUD = new System.Windows.Forms.CheckBox();
            this.ThirdPerson = new System.Windows.Forms.CheckBox();
            this.label2 = new System.Windows.Forms.Label();
            this.PlayerNumber = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.Difficulty = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.ServerPassword = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.AdminPassword = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.ServerName = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.ServerPort = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.Install = new System.Windows.Forms.Button();
            this.SaveConfig = new System.Windows.Forms.Button();
            this.Start = new System.Windows.Forms.Button();
            this.Stop = new System.Windows.Forms.Button();
            this.Update = new System.Windows.Forms.Button();
            this.label9 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label1.Location = new System.Drawing.Point(29, 23);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(93, 16);
            this.label1.TabIndex = 0;
            this.label1.Text = "服务器选项";
            // 
            // ShowPlayerMarker
            // 
            this.ShowPlayerMarker.AutoSize = true;
            this.ShowPlayerMarker.Location = new System.Drawing.Point(11, 57);
            this.ShowPlayerMarker.Name = "ShowPlayerMarker";
            this.ShowPlayerMarker.Size = new System.Drawing.Size(144, 16);
            this.ShowPlayerMarker.TabIndex = 1;
            this.ShowPlayerMarker.Text = "在地图上显示玩家标记";
            this.ShowPlayerMarker.UseVisualStyleBackColor = true;
            // 
            // Hardcore
            // 
            this.Hardcore.AutoSize = true;
            this.Hardcore.Location = new System.Drawing.Point(11, 79);
            this.Hardcore.Name = "Hardcore";
            this.Hardcore.Size = new System.Drawing.Size(132, 16);
            this.Hardcore.TabIndex = 2;
            this.Hardcore.Text = "专家模式(死后清档)";
            this.Hardcore.UseVisualStyleBackColor = true;
            // 
            // VoiceChat
            // 
            this.VoiceChat.AutoSize = true;
            this.VoiceChat.Location = new System.Drawing.Point(11, 101);
            this.VoiceChat.Name = "VoiceChat";
            this.VoiceChat.Size = new System.Drawing.Size(72, 16);
            this.VoiceChat.TabIndex = 3;
            this.VoiceChat.Text = "全局语音";
            this.VoiceChat.UseVisualStyleBackColor = true;
            // 
            // NearVoice
            // 
            this.NearVoice.AutoSize = true;
            this.NearVoice.Location = new System.Drawing.Point(11, 123);
            this.NearVoice.Name = "NearVoice";
            this.NearVoice.Size = new System.Drawing.Size(72, 16);
            this.NearVoice.TabIndex = 4;
            this.NearVoice.Text = "就近语音";
            this.NearVoice.UseVisualStyleBackColor = true;
            // 
            // Download
            // 
            this.Download.AutoSize = true;
            this.Download.Location = new System.Drawing.Point(11, 145);
            this.Download.Name = "Download";
            this.Download.Size = new System.Drawing.Size(108, 16);
            this.Download.TabIndex = 5;
            this.Download.Text = "不下载额外材质";
            this.Download.UseVisualStyleBackColor = true;
            // 
            // PlayerLeft
            // 
            this.PlayerLeft.AutoSize = true;
            this.PlayerLeft.Location = new System.Drawing.Point(11, 167);
            this.PlayerLeft.Name = "PlayerLeft";
            this.PlayerLeft.Size = new System.Drawing.Size(96, 16);
            this.PlayerLeft.TabIndex = 6;
            this.PlayerLeft.Text = "玩家离开提醒";
            this.PlayerLeft.UseVisualStyleBackColor = true;
            // 
            // PlayerJoin
            // 
            this.PlayerJoin.AutoSize = true;
            this.PlayerJoin.Location = new System.Drawing.Point(11, 189);
            this.PlayerJoin.Name = "PlayerJoin";
            this.PlayerJoin.Size = new System.Drawing.Size(96, 16);
            this.PlayerJoin.TabIndex = 7;
            this.PlayerJoin.Text = "玩家加入提醒";
            this.PlayerJoin.UseVisualStyleBackColor = true;
            // 
            // PVE
            // 
            this.PVE.AutoSize = true;
            this.PVE.Location = new System.Drawing.Point(11, 211);
            this.PVE.Name = "PVE";
            this.PVE.Size = new System.Drawing.Size(78, 16);
            this.PVE.TabIndex = 8;
            this.PVE.Text = "PVE服务器";
            this.PVE.UseVisualStyleBackColor = true;
            // 
            // crosshair
            // 
            this.crosshair.AutoSize = true;
            this.crosshair.Location = new System.Drawing.Point(11, 233);
            this.crosshair.Name = "crosshair";
            this.crosshair.Size = new System.Drawing.Size(72, 16);
            this.crosshair.TabIndex = 9;
            this.crosshair.Text = "启用准星";
            this.crosshair.UseVisualStyleBackColor = true;
            // 
            // NoHUD
            // 
            this.NoHUD.AutoSize = true;
            this.NoHUD.Location = new System.Drawing.Point(11, 255);
            this.NoHUD.Name = "NoHUD";
            this.NoHUD.Size = new System.Drawing.Size(78, 16);
            this.NoHUD.TabIndex = 10;
            this.NoHUD.Text = "强制无HUD";
            this.NoHUD.UseVisualStyleBackColor = true;
            // 
            // ThirdPerson
            // 
            this.ThirdPerson.AutoSize = true;
            this.ThirdPerson.Location = new System.Drawing.Point(11, 277);
            this.ThirdPerson.Name = "ThirdPerson";
            this.ThirdPerson.Size = new System.Drawing.Size(96, 16);
            this.ThirdPerson.TabIndex = 11;
            this.ThirdPerson.Text = "启用第三人称";
            this.ThirdPerson.UseVisualStyleBackColor = true;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label2.Location = new System.Drawing.Point(264, 23);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(155, 16);
            this.label2.TabIndex = 12;
            this.label2.Text = "玩家人数(最大127)";
            // 
            // PlayerNumber
            // 
            this.PlayerNumber.Location = new System.Drawing.Point(267, 42);
            this.PlayerNumber.Name = "PlayerNumber";
            this.PlayerNumber.Size = new System.Drawing.Size(133, 21);
            this.PlayerNumber.TabIndex = 13;
            this.PlayerNumber.Text = "70";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label3.Location = new System.Drawing.Point(264, 66);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(121, 16);
            this.label3.TabIndex = 14;
            this.label3.Text = "难度设置(0-1)";
            // 
            // Difficulty
            // 
            this.Difficulty.Location = new System.Drawing.Point(267, 85);
            this.Difficulty.Name = "Difficulty";
            this.Difficulty.Size = new System.Drawing.Size(133, 21);
            this.Difficulty.TabIndex = 15;
            this.Difficulty.Text = "0.20000";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label4.Location = new System.Drawing.Point(264, 109);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(93, 16);
            this.label4.TabIndex = 16;
            this.label4.Text = "服务器密码";
            // 
            // ServerPassword
            // 
            this.ServerPassword.Location = new System.Drawing.Point(267, 128);
            this.ServerPassword.Name = "ServerPassword";
            this.ServerPassword.Size = new System.Drawing.Size(133, 21);
            this.ServerPassword.TabIndex = 17;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label5.Location = new System.Drawing.Point(264, 152);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(93, 16);
            this.label5.TabIndex = 18;
            this.label5.Text = "管理员密码";
            // 
            // AdminPassword
            // 
            this.AdminPassword.Location = new System.Drawing.Point(267, 171);
            this.AdminPassword.Name = "AdminPassword";
            this.AdminPassword.Size = new System.Drawing.Size(133, 21);
            this.AdminPassword.TabIndex = 19;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label6.Location = new System.Drawing.Point(264, 195);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(93, 16);
            this.label6.TabIndex = 20;
            this.label6.Text = "服务器名称";
            // 
            // ServerName
            // 
            this.ServerName.Location = new System.Drawing.Point(267, 214);
            this.ServerName.Name = "ServerName";
            this.ServerName.Size = new System.Drawing.Size(133, 21);
            this.ServerName.TabIndex = 21;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label7.Location = new System.Drawing.Point(264, 238);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(93, 16);
            this.label7.TabIndex = 22;
            this.label7.Text = "服务器端口";
            // 
            // ServerPort
            // 
            this.ServerPort.Location = new System.Drawing.Point(267, 257);
            this.ServerPort.Name = "ServerPort";
            this.ServerPort.Size = new System.Drawing.Size(133, 21);
            this.ServerPort.TabIndex = 23;
            // 
            // label8
            // 
            this.label8.Location = new System.Drawing.Point(515, 10);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(360, 128);
            this.label8.TabIndex = 24;
            this.label8.Text = "如何使用:\r\n1.点击安装(可能会卡住,因为steamcmd下载区域在国外)\r\n2.等安装完毕" +
    "\r\n3.点击升级服务器并等待它完成\r\n4.运行你的服务器.先不要点任何设置\r\n5.等待服" +
    "务器运行一次.让文件生成(大约1分钟)\r\n6.关闭服务器\r\n7.设置左边的内容\r\n8.保存设置";
            // 
            // Install
            // 
            this.Install.Location = new System.Drawing.Point(514, 163);
            this.Install.Name = "Install";
            this.Install.Size = new System.Drawing.Size(119, 32);
            this.Install.TabIndex = 25;
            this.Install.Text = "安装";
            this.Install.UseVisualStyleBackColor = true;
            this.Install.Click += new System.EventHandler(this.Install_Click);
            // 
            // SaveConfig
            // 
            this.SaveConfig.Location = new System.Drawing.Point(514, 207);
            this.SaveConfig.Name = "SaveConfig";
            this.SaveConfig.Size = new System.Drawing.Size(119, 32);
            this.SaveConfig.TabIndex = 26;
            this.SaveConfig.Text = "保存设置";
            this.SaveConfig.UseVisualStyleBackColor = true;
            this.SaveConfig.Click += new System.EventHandler(this.SaveConfig_Click);
            // 
            // Start
            // 
            this.Start.Location = new System.Drawing.Point(679, 163);
            this.Start.Name = "Start";
            this.Start.Size = new System.Drawing.Size(119, 32);
            this.Start.TabIndex = 27;
            this.Start.Text = "开启服务器";
            this.Start.UseVisualStyleBackColor = true;
            this.Start.Click += new System.EventHandler(this.Start_Click);
            // 
            // Stop
            // 
            this.Stop.Location = new System.Drawing.Point(679, 207);
            this.Stop.Name = "Stop";
            this.Stop.Size = new System.Drawing.Size(119, 32);
            this.Stop.TabIndex = 28;
            this.Stop.Text = "关闭服务器";
            this.Stop.UseVisualStyleBackColor = true;
            this.Stop.Click += new System.EventHandler(this.Stop_Click);
            // 
            // Update
            // 
            this.Update.Location = new System.Drawing.Point(679, 250);
            this.Update.Name = "Update";
            this.Update.Size = new System.Drawing.Size(119, 32);
            this.Update.TabIndex = 29;
            this.Update.Text = "升级服务器";
            this.Update.UseVisualStyleBackColor = true;
            this.Update.Click += new System.EventHandler(this.Update_Click);
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(747, 323);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(143, 12);
            this.label9.TabIndex = 30;
            this.label9.Text = "版本V1.0 作者:CyraVo";
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(902, 344);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.Update);
            this.Controls.Add(this.Stop);
            this.Controls.Add(this.Start);
            this.Controls.Add(this.SaveConfig);
            this.Controls.Add(this.Install);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.ServerPort);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.ServerName);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.AdminPassword);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.ServerPassword);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.Difficulty);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.PlayerNumber);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.ThirdPerson);
            this.Controls.Add(this.NoHUD);
            this.Controls.Add(this.crosshair);
            this.Controls.Add(this.PVE);
            this.Controls.Add(this.PlayerJoin);
            this.Controls.Add(this.PlayerLeft);
            this.Controls.Add(this.Download);
            this.Controls.Add(this.NearVoice);
            this.Controls.Add(this.VoiceChat);
            this.Controls.Add(this.Hardcore);
            this.Controls.Add(this.ShowPlayerMarker);
            this.Controls.Add(this.label1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "Form1";
            this.Text = "ARK开服辅助工具";
            this.Load += new System.EventHandler(this.Form1_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox ShowPlayerMarker;
        private System.Windows.Forms.CheckBox Hardcore;
        private System.Windows.Forms.CheckBox VoiceChat;
        private System.Windows.Forms.CheckBox NearVoice;
        private System.Windows.Forms.CheckBox Download;
        private System.Windows.Forms.CheckBox PlayerLeft;
        private System.Windows.Forms.CheckBox PlayerJoin;
        private System.Windows.Forms.CheckBox PVE;
        private System.Windows.Forms.CheckBox crosshair;
        private System.Windows.Forms.CheckBox NoHUD;
        private System.Windows.Forms.CheckBox ThirdPerson;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox PlayerNumber;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox Difficulty;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox ServerPassword;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox AdminPassword;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox ServerName;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox ServerPort;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Button Install;
        private System.Windows.Forms.Button SaveConfig;
        private System.Windows.Forms.Button Start;
        private System.Windows.Forms.Button Stop;
        private System.Windows.Forms.Button Update;
        private System.Windows.Forms.Label label9;
    }
}
