/*
 * Picks and drives the player form's audio output. The output is either the default BASS device or
 * one named WASAPI output device opened in exclusive mode. The same code also holds message,
 * file-reading, key-check and number-encoding helpers. InitializeAudio reads the saved device
 * setting. When exactly one enabled output device has that name, it routes audio from the stream
 * to a mixer and out through the WASAPI callback; otherwise it falls back to the default device.
 * The isWasapiActive flag set there then steers later calls: stream creation, play, pause, status
 * and release each take either a mixer path or a plain BASS channel path. Switching devices tears
 * everything down through StopPlayback before InitializeAudio runs again, then reloads and reseeks
 * the current track.
 */
namespace PlayNow
{
    using System;
    using System.IO;
    using System.Security.Cryptography;
    using System.Windows.Forms;
    using Microsoft.Win32;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using Un4seen.Bass;
    using Un4seen.Bass.AddOn.Mix;
    using Un4seen.BassWasapi;

    /// <summary>
    /// MainForm.
    /// </summary>
    public partial class MainForm : Form
    {
        /// <summary>
        /// Инициализация BASS.
        /// </summary>
        /// <param name="showError">Флаг вывода сообщения об ошибке.</param>
        /// <returns>Инициализация.</returns>
        private bool InitializeAudio(bool showError)
        {
            // The device and rate settings are trimmed, so a value made only of spaces counts as
            // empty and selects the default device.
            this.deviceName = this.GetGeneralSettingValueToString(CFG.WasAPIDevice, CFG.WasAPIDeviceDefault).Trim();
            string wDeviceRateS = this.GetGeneralSettingValueToString(CFG.WasAPIRate, CFG.WasAPIRateDefault).Trim();

            // A non-empty device name is kept in currentFile, which ToggleWasapiDevice later uses
            // to switch back to WASAPI, and it is written back to the settings in trimmed form.
            if (this.deviceName.Length > 0)
            {
                this.currentFile = this.deviceName;
                this.GeneralSettings[CFG.WasAPIDevice] = this.deviceName;
            }
            else if (this.currentFile.Length == 0)
            {
                this.currentFile = wDeviceRateS;
            }

            // All WASAPI state is reset before the route is chosen, so a failed attempt below
            // never leaves a stale mixer handle, device id or title suffix.
            this.isWasapiActive = false;
            this.Text = this.baseTitle;

            this.activeDeviceId = -1;

            this.mixerHandle = 0;
            this.wasapiCallback = null;

            // With no device name configured, BASS opens the system default device (-1) and the
            // WASAPI path is skipped.
            if (this.deviceName.Length == 0)
            {
                return Bass.BASS_Init(-1, this.sampleRate, BASSInit.BASS_DEVICE_DEFAULT, IntPtr.Zero);
            }

            int deviceId = -1;
            int deviceCount = 0;
            // Device indexes are probed from zero until GetDeviceInfo returns null. Only enabled
            // output devices whose names match case-insensitively are counted.
            for (int i = 0; ; i++)
            {
                BASS_WASAPI_DEVICEINFO device = BassWasapi.BASS_WASAPI_GetDeviceInfo(i);
                if (device == null)
                {
                    break;
                }

                if (device.IsInput == false && device.IsEnabled == true && string.Equals(device.name, this.deviceName, StringComparison.OrdinalIgnoreCase) == true)
                {
                    deviceId = i;
                    deviceCount++;
                }
            }

            // Exactly one match is required. With no match, or with two devices sharing the name,
            // control falls through to the error and default-device branch below.
            if (deviceCount == 1)
            {
                BASS_WASAPI_DEVICEINFO deviceInfo = BassWasapi.BASS_WASAPI_GetDeviceInfo(deviceId);
                // BASS is initialised on device 0, which has no audible output; BASS is still
                // needed here to decode files while WASAPI does the actual output.
                if (Bass.BASS_Init(0, this.sampleRate, BASSInit.BASS_DEVICE_DEFAULT, IntPtr.Zero))
                {
                    // The callback delegate is kept in a field so that it stays reachable for as
                    // long as native WASAPI code may call it.
                    this.wasapiCallback = this.FillWasapiBuffer;
                    // Exclusive mode is opened at the device's own mix rate and channel count,
                    // with a 0.1 second buffer and the device's default period.
                    if (BassWasapi.BASS_WASAPI_Init(deviceId, deviceInfo.mixfreq, deviceInfo.mixchans, BASSWASAPIInit.BASS_WASAPI_EXCLUSIVE, 0.1f, deviceInfo.defperiod, this.wasapiCallback, IntPtr.Zero))
                    {
                        BASS_WASAPI_INFO wasapiInfo = BassWasapi.BASS_WASAPI_GetInfo();

                        // The mixer uses the rate and channel count WASAPI actually granted. It is
                        // a decoding float stream because FillWasapiBuffer pulls its data rather
                        // than BASS playing it.
                        this.mixerHandle = BassMix.BASS_Mixer_StreamCreate(wasapiInfo.freq, wasapiInfo.chans, BASSFlag.BASS_STREAM_DECODE | BASSFlag.BASS_SAMPLE_FLOAT);
                        if (this.mixerHandle != 0)
                        {
                            if (BassWasapi.BASS_WASAPI_Start() == true)
                            {
                                // The device id, the active flag and the " (WASAPI)" title suffix
                                // are set only after the output has started, so all three describe
                                // a running route.
                                this.activeDeviceId = deviceId;
                                this.isWasapiActive = true;
                                this.Text = this.baseTitle + " (WASAPI)";
                                return true;
                            }
                        }

                        // Whatever was set up is undone in reverse order: mixer, then WASAPI, then
                        // BASS itself. This leaves BASS uninitialised so the fallback BASS_Init
                        // below can run.
                        if (this.mixerHandle != 0)
                        {
                            Bass.BASS_StreamFree(this.mixerHandle);
                        }

                        BassWasapi.BASS_WASAPI_Free();
                    }

                    Bass.BASS_Free();
                }
            }

            // With showError set, message 37 is shown and the device and rate settings go back to
            // their defaults, so the next start does not retry the same device. Without showError
            // the settings are kept.
            if (showError == true)
            {
                this.msg(37, this.startDevice + this.deviceName);

                this.GeneralSettings[CFG.WasAPIDevice] = CFG.WasAPIDeviceDefault;
                this.GeneralSettings[CFG.WasAPIRate] = CFG.WasAPIRateDefault;
                this.isWasapiActive = false;
                this.deviceName = CFG.WasAPIDeviceDefault;
                this.currentFile = CFG.WasAPIRateDefault;
            }

            // The result reports only this default-device initialisation, so true here does not
            // mean WASAPI started; isWasapiActive tells that.
            return Bass.BASS_Init(-1, this.sampleRate, BASSInit.BASS_DEVICE_DEFAULT, IntPtr.Zero);
        }

        /// <summary>
        /// Подготовка элементов WASAPI меню.
        /// </summary>
        /// <param name="sender">Возбудитель.</param>
        /// <param name="e">Объект события.</param>
        private void PopulateDeviceMenu(object sender, EventArgs e)
        {
            // The menu is rebuilt from scratch on each call, starting with the default-device
            // item, which is held in a field and reused.
            this.devicesMenu.DropDownItems.Clear();
            this.devicesMenu.DropDownItems.Add(this.defaultDeviceItem);

            // The default item's label is the entry that follows the CFG.WasAPIDevice key in
            // elems. If the key is absent, the previous menuLabel is kept.
            int index = Array.IndexOf(this.elems, CFG.WasAPIDevice);
            if (index != -1)
            {
                this.menuLabel = this.elems[index + 1];
            }

            this.defaultDeviceItem.Text = this.menuLabel;

            string wDevice = this.GetGeneralSettingValueToString(CFG.WasAPIDevice, CFG.WasAPIDeviceDefault).Trim();
            bool wasapiActive = this.isWasapiActive;
            // The default item is checked whenever WASAPI is not running, even if a device name is
            // saved.
            this.defaultDeviceItem.Checked = wasapiActive == false || wDevice.Length == 0;
            this.defaultDeviceItem.CheckOnClick = false;

            bool separatorAdded = false;
            // Devices are enumerated the same way as in InitializeAudio, but nameless ones are
            // skipped and each device with a duplicate name gets its own item.
            for (int i = 0; ; i++)
            {
                BASS_WASAPI_DEVICEINFO device = BassWasapi.BASS_WASAPI_GetDeviceInfo(i);
                if (device == null)
                {
                    break;
                }

                if (device.IsInput == false && device.IsEnabled == true && string.IsNullOrWhiteSpace(device.name) == false)
                {
                    // The separator is added once, before the first listed device, so no separator
                    // appears when no device qualifies.
                    if (separatorAdded != true)
                    {
                        this.devicesMenu.DropDownItems.Add(new ToolStripSeparator());
                        separatorAdded = true;
                    }

                    // The device name goes into Tag, where the click handler reads it back. The
                    // item is checked only when WASAPI is running and its name matches the saved
                    // setting.
                    ToolStripMenuItem menuItem = new ToolStripMenuItem(device.name)
                    {
                        Name = CFG.WasAPIDevice + i.ToString(),
                        Tag = device.name,
                        CheckOnClick = false,
                        Checked = wasapiActive == true && string.Equals(wDevice, device.name, StringComparison.OrdinalIgnoreCase),
                    };

                    menuItem.Click += this.OnWasapiDeviceMenuItemClick;
                    this.devicesMenu.DropDownItems.Add(menuItem);
                }
            }
        }

        /// <summary>
        /// Смена устройства WASAPI.
        /// </summary>
        /// <param name="sender">Возбудитель.</param>
        /// <param name="e">Объект события.</param>
        private void OnWasapiDeviceMenuItemClick(object sender, EventArgs e)
        {
            ToolStripMenuItem menuItem = sender as ToolStripMenuItem;
            if (menuItem == null)
            {
                return;
            }

            string wDevice;
            // The default item maps to the default device setting value, and any other item
            // supplies the name stored in its Tag. A Tag that is not a string ends the click with
            // no change.
            if (menuItem == this.defaultDeviceItem)
            {
                wDevice = CFG.WasAPIDeviceDefault;
            }
            else
            {
                wDevice = menuItem.Tag as string;
            }

            if (wDevice != null)
            {
                this.SwitchWasapiDevice(wDevice);
            }
        }

        /// <summary>
        /// Выбор WASAPI.
        /// </summary>
        private void ToggleWasapiDevice()
        {
            string wDevice = this.GetGeneralSettingValueToString(CFG.WasAPIDevice, CFG.WasAPIDeviceDefault).Trim();

            // currentFile is filled from the saved device setting when it is empty. If it stays
            // empty, no WASAPI device is known and the toggle does nothing.
            if (this.currentFile.Length == 0)
            {
                this.currentFile = this.GetGeneralSettingValueToString(CFG.WasAPIDevice, CFG.WasAPIDeviceDefault).Trim();
            }

            if (this.currentFile.Length == 0)
            {
                this.currentFile = wDevice;
            }

            if (this.currentFile.Length == 0)
            {
                return;
            }

            // While WASAPI runs, the toggle returns to the default device; otherwise it switches
            // to the device name held in currentFile.
            this.SwitchWasapiDevice(this.isWasapiActive ? CFG.WasAPIDeviceDefault : this.currentFile);
        }

        /// <summary>
        /// Выбор WASAPI.
        /// </summary>
        /// <param name="wDeviceName">Имя устройства.</param>
        private void SwitchWasapiDevice(string wDeviceName)
        {
            if (wDeviceName == null)
            {
                return;
            }

            // Choosing the device already saved in settings, compared case-insensitively, changes
            // nothing and leaves playback running.
            if (string.Equals(this.GetGeneralSettingValueToString(CFG.WasAPIDevice, CFG.WasAPIDeviceDefault).Trim(), wDeviceName, StringComparison.OrdinalIgnoreCase) == true)
            {
                return;
            }

            // A track is restored only if a stream exists and a playlist row is selected. The
            // position is read before the stream is freed, and a negative result is clamped to 0.
            bool hasTrack = this.channelHandle != 0 && this.playlistGrid.SelectedRows.Count > 0;
            bool wasPlaying = hasTrack == true && this.IsPlaying() == true;
            long position = 0;
            if (hasTrack == true)
            {
                position = this.GetCurrentPosition();
                if (position < 0)
                {
                    position = 0;
                }
            }

            // The stream is freed and StopPlayback calls BASS_Free before InitializeAudio runs,
            // because BASS must be free to initialise again.
            if (this.channelHandle != 0)
            {
                this.ReleaseStream();
            }

            this.StopPlayback();

            // The new name is saved before InitializeAudio, which reads it back from
            // GeneralSettings. If opening fails, InitializeAudio resets it to the default itself.
            this.GeneralSettings[CFG.WasAPIDevice] = wDeviceName;

            if (wDeviceName.Length > 0)
            {
                this.currentFile = wDeviceName;
                this.GeneralSettings[CFG.WasAPIDevice] = wDeviceName;
            }

            this.InitializeAudio(true);

            // The selected track is reloaded on the new output and moved to the saved position. It
            // is resumed only if it was playing, so a paused track stays paused.
            if (hasTrack == true)
            {
                this.PlayTrack(0);
                this.SeekToPosition(position);

                if (wasPlaying == true)
                {
                    this.StartPlayback();
                }
            }

            // The menu is rebuilt so that its check marks follow the device that actually opened.
            this.PopulateDeviceMenu(null, EventArgs.Empty);
        }

        /// <summary>
        /// Освобождение ресурсов.
        /// </summary>
        private void StopPlayback()
        {
            this.ReleaseCountIn();

            // WASAPI resources are released when either the active flag or a live mixer handle
            // shows they may exist.
            if (this.isWasapiActive == true || this.mixerHandle != 0)
            {
                BassWasapi.BASS_WASAPI_Stop(false);

                if (this.mixerHandle != 0)
                {
                    Bass.BASS_StreamFree(this.mixerHandle);
                }

                BassWasapi.BASS_WASAPI_Free();
            }

            // These fields are reset on both routes, and BASS_Free then ends BASS whichever route
            // was in use.
            this.mixerHandle = 0;
            this.activeDeviceId = -1;
            this.isWasapiActive = false;
            this.Text = this.baseTitle;

            // The callback is dropped only after BASS_WASAPI_Free, once native code no longer
            // calls it.
            this.wasapiCallback = null;
            Bass.BASS_Free();
        }

        /// <summary>
        /// Запуск потока.
        /// </summary>
        private void ResumeWasapi()
        {
            // This has an effect only on the WASAPI route; on the default device it does nothing.
            if (this.isWasapiActive == true)
            {
                BassWasapi.BASS_WASAPI_Start();
            }
        }

        /// <summary>
        /// Добавление потока в миксер BASS.
        /// </summary>
        /// <param name="chan">Канал BASS.</param>
        private void AddChannelToMixer(int chan)
        {
            // Channels go into the mixer only on the WASAPI route with a live mixer. A zero handle
            // from a failed stream creation is skipped.
            if (this.isWasapiActive == true)
            {
                if (this.mixerHandle != 0)
                {
                    if (chan != 0)
                    {
                        // The channel is added paused, so it stays silent until PlayChannel or
                        // StartPlayback clears its pause flag.
                        BassMix.BASS_Mixer_StreamAddChannel(this.mixerHandle, chan, BASSFlag.BASS_MIXER_BUFFER | BASSFlag.BASS_MIXER_PAUSE);
                    }
                }
            }
        }

        /// <summary>
        /// Создание потока BASS.
        /// </summary>
        /// <param name="file">Имя файла.</param>
        /// <param name="flags">Флаги потока BASS.</param>
        /// <returns>Идентификатор потока BASS.</returns>
        private int CreateStreamFromFile(string file, BASSFlag flags)
        {
            BASSFlag streamFlags = flags;
            if (this.isWasapiActive == true)
            {
                // On the WASAPI route the file stream must be a decoding float stream, because the
                // mixer reads from it instead of BASS playing it. On the default route the
                // caller's flags are used unchanged.
                streamFlags |= BASSFlag.BASS_STREAM_DECODE | BASSFlag.BASS_SAMPLE_FLOAT;
            }

            int result = Bass.BASS_StreamCreateFile(file, 0L, 0L, streamFlags);
            // A result of 0 means creation failed; it is returned as is, and AddChannelToMixer
            // ignores it.
            this.AddChannelToMixer(result);
            return result;
        }

        /// <summary>
        /// Воспроизведение BASS-потока.
        /// </summary>
        /// <param name="channel">Идентификатор потока BASS.</param>
        /// <param name="restart">Флаг для запуска.</param>
        private void PlayChannel(int channel, bool restart)
        {
            if (this.isWasapiActive == true)
            {
                // On the first play in WASAPI mode the mixer and the WASAPI output are started;
                // later calls reuse the running output.
                if (this.isWasapiPlaying == false)
                {
                    Bass.BASS_ChannelPlay(this.mixerHandle, false);
                    BassWasapi.BASS_WASAPI_Start();
                }

                // The channel is rewound to the start and its mixer pause flag is cleared, so it
                // begins from zero whatever restart says.
                Bass.BASS_ChannelSetPosition(channel, 0L);
                BassMix.BASS_Mixer_ChannelFlags(channel, BASSFlag.BASS_DEFAULT, BASSFlag.BASS_MIXER_PAUSE);
            }

            Bass.BASS_ChannelPlay(channel, restart);
        }

        /// <summary>
        /// Проверка воспроизведения BASS-потока.
        /// </summary>
        /// <returns>True - если BASS-поток воспроизводится.</returns>
        private bool IsPlaying()
        {
            // On the WASAPI route the answer is the form's own isWasapiPlaying flag, which
            // StartPlayback sets and PausePlayback and ReleaseStream clear. Otherwise BASS reports
            // whether channelHandle is playing.
            if (this.isWasapiActive == true)
            {
                return this.isWasapiPlaying;
            }

            return Bass.BASS_ChannelIsActive(this.channelHandle) == BASSActive.BASS_ACTIVE_PLAYING;
        }

        /// <summary>
        /// Воспроизведение.
        /// </summary>
        private void StartPlayback()
        {
            // isStarted is set on both routes. In WASAPI mode the track is unpaused in the mixer,
            // and then the mixer and the output are started.
            this.isStarted = true;
            if (this.isWasapiActive == true)
            {
                this.isWasapiPlaying = true;
                BassMix.BASS_Mixer_ChannelFlags(this.channelHandle, BASSFlag.BASS_DEFAULT, BASSFlag.BASS_MIXER_PAUSE);
                Bass.BASS_ChannelPlay(this.mixerHandle, false);
                BassWasapi.BASS_WASAPI_Start();
            }
            else
            {
                Bass.BASS_ChannelPlay(this.channelHandle, false);
            }
        }

        /// <summary>
        /// Пауза.
        /// </summary>
        private void PausePlayback()
        {
            // In WASAPI mode the track is paused inside the mixer and the WASAPI output is stopped
            // with its buffer reset. Otherwise the plain channel is paused and keeps its position.
            if (this.isWasapiActive == true)
            {
                this.isWasapiPlaying = false;
                BassMix.BASS_Mixer_ChannelFlags(this.channelHandle, BASSFlag.BASS_MIXER_PAUSE, BASSFlag.BASS_MIXER_PAUSE);
                BassWasapi.BASS_WASAPI_Stop(true);
            }
            else
            {
                Bass.BASS_ChannelPause(this.channelHandle);
            }
        }

        /// <summary>
        /// Остановка воспроизведения и освобождение потока BASS.
        /// </summary>
        private void ReleaseStream()
        {
            if (this.isWasapiActive == true)
            {
                this.isWasapiPlaying = false;
            }

            // The channel is stopped and freed, and the handle is zeroed so that later calls see
            // no stream.
            Bass.BASS_ChannelStop(this.channelHandle);

            Bass.BASS_StreamFree(this.channelHandle);

            this.channelHandle = 0;

            // On the WASAPI route the whole output is torn down and reopened, which leaves a
            // fresh, empty mixer for the next stream.
            if (this.isWasapiActive == true)
            {
                this.StopPlayback();
                this.InitializeAudio(true);
            }
        }

        /// <summary>
        /// Обратный вызов WASAPI для миграции данных в потоке WASAPI.
        /// </summary>
        /// <param name="bufferPtr">Указатель целочисленного буфера, в который писатель данных должен записать аудиоданные.</param>
        /// <param name="length">Длина целевого буфера (длина буфера или количество байтов для записи).</param>
        /// <param name="user">Объект, который был передан BASS_WASAPI_Init Пользовательский параметр.</param>
        /// <returns>Количество байтов, фактически записанных в буфер.</returns>
        private int FillWasapiBuffer(IntPtr bufferPtr, int length, IntPtr user)
        {
            // BassWasapi calls this when the output needs data. It fills the buffer with up to
            // length bytes from the mixer and returns the count BASS_ChannelGetData gave. With no
            // active route or no mixer it returns 0 bytes.
            if (this.isWasapiActive == true)
            {
                if (this.mixerHandle != 0)
                {
                    return Bass.BASS_ChannelGetData(this.mixerHandle, bufferPtr, length);
                }
            }

            return 0;
        }

        /// <summary>
        /// Получить строки файла.
        /// </summary>
        /// <param name="file_name">Имя BWL-файла.</param>
        /// <returns>BWL-файл.</returns>
        private string[] ReadFileLines(string file_name)
        {
            string BWL = file_name;
            // Encrypted files are decrypted whole, every CFG.BWLFileDelete text is removed, and
            // the result is split on line feeds. Plain files are read line by line.
            if (this.isEncrypted == true)
            {
                return this.DecryptString(File.ReadAllText(BWL), null, false).Replace(CFG.BWLFileDelete, string.Empty).Split('\n');
            }

            return File.ReadAllLines(BWL);
        }

        /// <summary>
        /// Получить строки файла локализации.
        /// </summary>
        /// <param name="userType">Тип пользователя.</param>
        /// <returns>FLA-файл.</returns>
        private string[] ReadUserFileLines(int userType)
        {
            string locale_FLA = CFG.locale_file;
            // CFG.locale_file is used as a format string, with itself and userType as arguments.
            // The formatted path is used only when that file exists; otherwise the unformatted
            // path is read.
            if (File.Exists(string.Format(locale_FLA, locale_FLA, userType)) == true)
            {
                locale_FLA = string.Format(locale_FLA, locale_FLA, userType);
            }

            return this.ReadFileLines(locale_FLA);
        }

        /// <summary>
        /// Выводит сообщение на экран.
        /// </summary>
        /// <param name="index">Номер сообщения в текстовом файле локализации.</param>
        /// <param name="value">Необязательное дополнительное выводимое сообщение.</param>
        /// <returns>Ответ</returns>
        public DialogResult msg(int index, string value = "")
        {
            string[] infolines = this.messageTable;
            // A key is a caret followed by the index padded to three digits, so index 37 looks for
            // the line "^037" in messageTable.
            string messageKey = "^" + index.ToString().PadLeft(3, '0');
            // Messages numbered below 100 first minimize child windows and close the keys info
            // form if it is visible.
            if (index < 100)
            {
                this.MinimizeChildWindows(false);
                if (this.keysInfoForm != null && this.keysInfoForm.Visible == true)
                {
                    this.keysInfoForm.Close();
                }
            }

            // The three lines after the key hold the text, the caption and a style line. The style
            // line's first three characters are single digits indexing the button, icon and
            // default-button tables; for example, "012" picks entries 0, 1 and 2.
            int keyIndex = Array.IndexOf(infolines, messageKey);
            string text = infolines[keyIndex + 1].Replace(CFG.BWLFileDelete, CFG.BWLFileReplace);
            string caption = infolines[keyIndex + 2].Replace(CFG.BWLFileDelete, CFG.BWLFileReplace);
            string styleDigits = infolines[keyIndex + 3];
            int buttonsIndex = int.Parse(styleDigits[0].ToString());
            int iconIndex = int.Parse(styleDigits[1].ToString());
            int defaultButtonIndex = int.Parse(styleDigits[2].ToString());
            // A non-empty value replaces every "A" in the text, and the caption is left as it is.
            if (value != string.Empty)
            {
                text = text.Replace(string.Empty + "A", value);
            }

            return MessageBox.Show(text, caption, this.buttonsTable[buttonsIndex], this.iconsTable[iconIndex], this.defaultButtonsTable[defaultButtonIndex]);
        }

        /// <summary>
        /// Проверка сохранённого ключа.
        /// </summary>
        /// <returns>Наличие доступа</returns>
        private bool ValidateStoredKey()
        {
            try
            {
                string file_name = CFG.user_file;
                bool FileExists = File.Exists(file_name);
                // When the file exists, its bytes are used to decrypt CFG.user_key. The encrypted
                // form of the configured user key, with "<" removed, is cut out of that result,
                // and the rest is Base64-decoded and passed to VerifyAndStore.
                if (FileExists == true)
                {
                    byte[] userBytes = File.ReadAllBytes(file_name);
                    string keyString = this.DecryptString(CFG.user_key, userBytes, true);
                    string enString = this.EncryptString(this.userConfig[CFG.userKey].ToString(), true, string.Empty).Replace("<", string.Empty);
                    byte[] toUserbytes = Convert.FromBase64String(keyString.Replace(enString, string.Empty));

                    return this.VerifyAndStore(toUserbytes);
                }
            }
            catch (Exception)
            {
            }

            // This is reached when the file is missing or when any step above threw, since the
            // empty catch swallows every exception.
            return false;
        }

        /// <summary>
        /// Преобразует 10-ное число в строку из набора <c>{ASCII:0-9,a-z}</c> 36-ричной системы исчисления.
        /// </summary>
        /// <param name="value">Число для конвертирования.</param>
        /// <param name="padLength">Длина строки для числа.</param>
        /// <param name="is_music_frequency">Конвертирование частоты.</param>
        /// <returns>Строка из набора <c>{ASCII:0-9,a-z}</c>.</returns>
        public string Get36baseStr(long value, int padLength, bool is_music_frequency = false)
        {
            // Digits are built from the least significant one upward, each prepended. Digits 0 to
            // 9 print as themselves and 10 to 35 as a to z (87 + 10 is 97, 'a'). Example: 71 % 36
            // = 35 gives 'z', then 71 / 36 = 1 gives '1', so "1z", padded to "001z" with padLength
            // 4.
            long remaining = value;

            string result = string.Empty;
            while (true)
            {
                long digit = remaining % 36;
                if (digit < 10)
                {
                    result = string.Format("{0}{1}", digit, result);
                }
                else
                {
                    result = string.Format("{0}{1}", (char)(87 + digit), result);
                }

                // The loop always runs at least once, so 0 yields "0" before padding.
                remaining /= 36;
                if (remaining <= 0)
                {
                    break;
                }
            }

            return result.PadLeft(padLength, '0');
        }

        /// <summary>
        /// Преобразует строку из набора <c>{ASCII:0-9,A-Z}</c> 36-ричной системы исчисления в число.
        /// </summary>
        /// <param name="s36">Строка.</param>
        /// <returns>Число.</returns>
        public int Get10BaseInt(string s36)
        {
            int result = 0;

            // Each character is weighted by 36 to the power of its distance from the end, computed
            // through Math.Pow; the last character has weight 1.
            int lastIndex = s36.Length - 1;

            for (int u = 0; u < s36.Length; u++)
            {
                int placeValue = 1;
                if (u < lastIndex)
                {
                    placeValue = (int)Math.Pow(36d, lastIndex - u);
                }

                // Codes below 58 are digits (minus 48), codes below 91 are uppercase letters
                // (minus 55, so A is 10) and the rest are lowercase letters (minus 87, so a is
                // 10). Both cases therefore decode alike: "1z" gives 1*36 + 35 = 71.
                int digit = s36[u];
                if (digit < 58)
                {
                    digit -= 48;
                }
                else if (digit < 91)
                {
                    digit -= 55;
                }
                else
                {
                    digit -= 87;
                }

                result += digit * placeValue;
            }

            return result;
        }

        /// <summary>
        /// Преобразует строку из набора <c>{ASCII:0-9,A-Z}</c> 36-ричной системы исчисления в число.
        /// </summary>
        /// <param name="s36">Строка.</param>
        /// <returns>Число.</returns>
        private long Parse36BaseLong(string s36)
        {
            long result = 0;

            // The decoding matches Get10BaseInt but accumulates in long, so longer strings fit.
            // "001z" still gives 71, because leading zeros add nothing.
            int lastIndex = s36.Length - 1;

            for (int u = 0; u < s36.Length; u++)
            {
                long placeValue = 1;
                if (u < lastIndex)
                {
                    placeValue = (long)Math.Pow(36d, lastIndex - u);
                }

                long digit = s36[u];
                if (digit < 58)
                {
                    digit -= 48;
                }
                else if (digit < 91)
                {
                    digit -= 55;
                }
                else
                {
                    digit -= 87;
                }

                result += digit * placeValue;
            }

            return result;
        }

        /// <summary>
        /// Перевод числа в строку из набора заданных символов.
        /// </summary>
        /// <param name="value">Число.</param>
        /// <param name="padLength">Длина строки.</param>
        /// <param name="toBase10">Перевод.</param>
        /// <returns>Строка из набора заданных символов.</returns>
        public string Get92BaseStr(long value, int padLength, bool toBase10)
        {
            // Each base-92 digit is stored as the character whose code is 35 plus the digit, and
            // padding uses the character for digit 0.
            int zeroCode = 35;
            long remaining = value;

            string result = string.Empty;

            // With toBase10 the value is first divided by 100 and rounded up, so hundredths are
            // lost: 12345 becomes 124.
            if (toBase10 == true)
            {
                remaining = (long)Math.Ceiling(value / 100.0);
            }

            // Continuing the example, 124 % 92 = 32 gives code 67, then 124 / 92 = 1 gives code
            // 36. The string is the characters with codes 36 and 67, left-padded to padLength with
            // code 35.
            while (true)
            {
                long digit = remaining % 92;
                char digitChar = (char)(zeroCode + digit);

                result = string.Format("{0}{1}", digitChar, result);
                remaining /= 92;

                if (remaining <= 0)
                {
                    break;
                }
            }

            return result.PadLeft(padLength, (char)zeroCode);
        }

        /// <summary>
        /// Перевод строки в десятичное число.
        /// </summary>
        /// <param name="s">Строка.</param>
        /// <param name="toBase10">Перевод из 92-ух.</param>
        /// <returns>Десятичное число.</returns>
        private long Parse92BaseLong(string s, bool toBase10)
        {
            int zeroCode = 35;
            long result = 0;

            for (int i = 0; i < s.Length; i++)
            {
                // Each character's code minus 35 is its digit, weighted by 92 to the power of its
                // distance from the end, so leading padding characters count as 0.
                long digit = s[i] - zeroCode;

                int exponent = s.Length - i - 1;
                long multiplier = 1;
                if (exponent > 0)
                {
                    multiplier = (long)Math.Pow(92.0, exponent);
                }

                result += digit * multiplier;
            }

            // With toBase10 the result is multiplied back by 100, so the earlier example decodes
            // to (1*92 + 32) * 100 = 12400, not 12345.
            if (toBase10 == true)
            {
                result *= 100;
            }

            return result;
        }
    }
}
