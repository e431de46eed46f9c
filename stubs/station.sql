-- The station's data for the SQL Server stand-in's database, run after src/Veritabani.sql when
-- the database file is new: the dealer, its parameters, and one record of each kind to upload.
INSERT INTO BayiBilgisi (BayiID, DagiticiID, BayiTipi, BayiLisansNo) VALUES ('7C9E6679-7425-40DE-944B-E07FC1F90AE7', '3F2504E0-4F89-41D3-9A0C-0305E82C3301', 1, 'BAY/1234-56/00001');
INSERT INTO Parametreler (Otomasyon, LpgGonderilmesin) VALUES (1, 0);
INSERT INTO PompaTanim (PompaID, PompaKodu) VALUES ('0A1B2C3D-0000-4000-8000-000000000001', 'ADA-1');
INSERT INTO Arabirim (ArabirimID, ArabirimAdresi, ArabirimTipi, PompaID) VALUES ('0A1B2C3D-0000-4000-8000-000000000002', '1', '2', '0A1B2C3D-0000-4000-8000-000000000001');
INSERT INTO Beyin (BeyinID, BeyinNo, BeyinArabirimID, PompaNo) VALUES ('0A1B2C3D-0000-4000-8000-000000000003', '1', '0A1B2C3D-0000-4000-8000-000000000002', '1/2');
INSERT INTO Tank (TankID, TankKodu, TankAdi, TankKapasitesi, YakitKodu, Yukseklik, Ofset, Adres, Protokol) VALUES ('0A1B2C3D-0000-4000-8000-000000000004', 'T1', 'Motorin Tankı', 30000, 3, 250, 5, '1', 'Probe');
INSERT INTO Tabanca (TabancaID, TabancaNo, TabancaYakitKodu, BeyinID, TankID) VALUES ('0A1B2C3D-0000-4000-8000-000000000005', '1', 3, '0A1B2C3D-0000-4000-8000-000000000003', '0A1B2C3D-0000-4000-8000-000000000004');
INSERT INTO YakitHareketleri (HareketID, Tarih, YakitKodu, TabancaID, YakitBirimFiyati, YakitMiktari, YakitTutar, Plaka, OdemeTuru, HareketTipi, BayiID) VALUES ('0A1B2C3D-0000-4000-8000-000000000006', '2026-12-01 08:30:00', 3, '0A1B2C3D-0000-4000-8000-000000000005', 42.15, 40, 1686, '34 ÇAB-12', 1, 1, '7C9E6679-7425-40DE-944B-E07FC1F90AE7');
INSERT INTO TankHareketleri (HareketID, TankID, Tarih, YakitKodu, YakitMiktari, HareketTipi, YakitSeviyesi, SuSeviyesi, SuMiktari, Sicaklik, BayiID) VALUES ('0A1B2C3D-0000-4000-8000-000000000007', '0A1B2C3D-0000-4000-8000-000000000004', '2026-12-01 09:00:00', 3, 12000, 1, 110.5, 0.4, 2, 14.2, '7C9E6679-7425-40DE-944B-E07FC1F90AE7');
INSERT INTO EPDKTablo9 (Tablo9ID, Tarih, YakitKodu, PompaFiyati, BayiID) VALUES ('0A1B2C3D-0000-4000-8000-000000000008', '2026-12-01 00:00:00', 3, 42.15, '7C9E6679-7425-40DE-944B-E07FC1F90AE7');
