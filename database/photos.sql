/* photos.gdb, à côté de la base principale : les photos des individus. */
create table PHOTO (INDIVIDU integer not null primary key, PHOTO blob sub_type 0, DATE_HEURE timestamp);
